using System.Collections;
using BombsParty.TempData;
using UnityEngine;

/// <summary>
/// 未送信の同期データをゲームサーバへ送る
/// </summary>
public class ServerDataSyncFunc
{
	private static bool _sending = false;

	// 課金石数を送信予約
	public static void SetSendPurchasedStoneNum()
	{
		TempServerDataSync data = TempDataFunc.LoadData<TempServerDataSync>() ?? new TempServerDataSync();
		data.purchasedStoneNum = true;
		TempDataFunc.SaveData(data);
	}

	// 未送信のデータがあれば送信
	public static Coroutine CheckSendSyncData()
	{
		if (!MgrUserData.isRegistered || _sending)
		{
			return null;
		}

		TempServerDataSync data = TempDataFunc.LoadData<TempServerDataSync>();
		if (data == null || !data.purchasedStoneNum)
		{
			return null;
		}

		_sending = true;
		return BackgroundThread.Start(SendSyncData(data));
	}

	private static IEnumerator SendSyncData(TempServerDataSync data)
	{
		ApiRequestBase api = new ApiRequestBase("sync_data");
		api.AddParam("purchased_stone_num", MgrUserValue.Get(UserValueKey.PURCHASED_COIN_NUM, 0L));
		yield return BackgroundThread.Start(api.Execute());

		// 送信できたら予約を消す (失敗なら次回送信)
		if (api.result)
		{
			TempDataFunc.DeleteData(data);
		}
		_sending = false;
	}
}
