/*
 * Fetches the server clock and stores its offset from the device clock in _serverDiff. A failed
 * request sets _isEnable false and leaves _isSynced as it was, so an unsynced state tries again on
 * the next call.
 */
using System;
using System.Collections;

/// <summary>
/// 時刻関連: サーバとの時刻同期
/// </summary>
public partial class TimeFunc
{
	static bool _isSynced = false;

	/// <summary>
	/// サーバの時刻を取得して端末とのずれを求める (force でなければ同期済みなら何もしない)
	/// </summary>
	public static IEnumerator SyncTime(bool force)
	{
		if (_isSynced && !force)
		{
			yield break;
		}

		ApiRequestBase api = new ApiRequestBase("time");
		yield return BackgroundThread.Start(api.Execute());

		if (!api.result)
		{
			_isEnable = false;
			yield break;
		}

		DateTime serverTime = ToDateTime(api.data.GetProperty("time").GetInt64());
		_serverDiff = serverTime - DateTime.Now;
		_isSynced = true;
		_isEnable = true;
	}
}
