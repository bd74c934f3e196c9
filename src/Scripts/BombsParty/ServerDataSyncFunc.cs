/*
 * Records pending sync work in a persisted TempServerDataSync and later sends it in one sync_data
 * request. The SetSend methods load or create the record, mark one item and save it.
 * CheckSendSyncData starts a send only when the user is registered, no send is running and
 * something is marked. _sending blocks overlapping sends, and _reserved tells a finishing send
 * that a new reservation arrived meanwhile, so the record is kept for the next check.
 */
using System.Collections;
using System.Collections.Generic;
using BombsParty.SaveData;
using BombsParty.TempData;
using UnityEngine;

/// <summary>
/// 未送信の同期データをゲームサーバへ送る
/// </summary>
public class ServerDataSyncFunc
{
	private static bool _sending = false;

	// 送信中に新たな予約があったか
	private static bool _reserved = false;

	// 課金石数を送信予約
	public static void SetSendPurchasedStoneNum()
	{
		TempServerDataSync data = TempDataFunc.LoadData<TempServerDataSync>() ?? new TempServerDataSync();
		data.purchasedStoneNum = true;
		TempDataFunc.SaveData(data);
		_reserved = true;
	}

	// リフレクターを送信予約
	public static void SetSendReflector(int reflectorId)
	{
		TempServerDataSync data = TempDataFunc.LoadData<TempServerDataSync>() ?? new TempServerDataSync();
		if (data.reflectorIds == null)
		{
			data.reflectorIds = new List<int>();
		}
		if (!data.reflectorIds.Contains(reflectorId))
		{
			data.reflectorIds.Add(reflectorId);
		}
		TempDataFunc.SaveData(data);
		_reserved = true;
	}

	// 未送信のデータがあれば送信
	public static Coroutine CheckSendSyncData()
	{
		if (!MgrUserData.isRegistered || _sending)
		{
			return null;
		}

		TempServerDataSync data = TempDataFunc.LoadData<TempServerDataSync>();
		if (data == null || (!data.purchasedStoneNum && data.reflectorIds == null))
		{
			return null;
		}

		_sending = true;
		_reserved = false;
		return BackgroundThread.Start(SendSyncData(data));
	}

	private static IEnumerator SendSyncData(TempServerDataSync data)
	{
		ApiRequestBase api = new ApiRequestBase("sync_data");
		if (data.purchasedStoneNum)
		{
			// The stone count is read when the request is built, not when it was reserved, so the
			// current value is sent however many times it was reserved.
			api.AddParam("purchased_stone_num", MgrUserValue.Get(UserValueKey.PURCHASED_COIN_NUM, 0L));
		}
		if (data.reflectorIds != null)
		{
			// "ID:レベル:所持数:デッキ位置" をカンマ区切りで
			List<string> reflectors = new List<string>();
			foreach (int reflectorId in data.reflectorIds)
			{
				PReflector r = MgrReflector.Get(MasterData.GetMReflector(reflectorId));
				// Example: ID 5 at level 2, with 3 owned and in deck slot 1, gives "5:2:3:1".
				reflectors.Add(r.reflectorId + ":" + r.level + ":" + r.havingNum + ":" + r.deckPosIndex);
			}
			api.AddParam("reflectors", string.Join(",", reflectors));
		}
		yield return BackgroundThread.Start(api.Execute());

		// 送信できたら予約を消す (失敗か、送信中に予約が増えたなら次回送信)
		if (api.result && !_reserved)
		{
			TempDataFunc.DeleteData(data);
		}
		_sending = false;
	}
}
