/*
 * Gives the current time as the device clock shifted by a stored server offset, and converts
 * between DateTime, Unix seconds and a yyyyMMdd number.
 */
using System;

/// <summary>
/// 時刻関連
/// 現在時刻は端末の時刻に、サーバとの時刻同期 (SyncTime: 別ファイル) で得たずれを足したもの
/// </summary>
public partial class TimeFunc
{
	static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>サーバ時刻 - 端末時刻</summary>
	static TimeSpan _serverDiff = TimeSpan.Zero;

	/// <summary>時刻が使える状態か (同期に失敗すると false)</summary>
	static bool _isEnable = true;

	public static bool IsEnable
	{
		get { return _isEnable; }
	}

	public static DateTime CurrentTime
	{
		get { return DateTime.Now + _serverDiff; }
	}

	public static long CurrentUnixTime
	{
		get { return ToUnixTime(CurrentTime); }
	}

	/// <summary>
	/// 日付の番号 (yyyyMMdd)
	/// </summary>
	public static int CurrentDateIndex
	{
		get
		{
			DateTime time = CurrentTime;
			// Month 3, day 5 adds 300 + 5, so the number ends in 0305 after the year times 10000.
			return time.Year * 10000 + time.Month * 100 + time.Day;
		}
	}

	public static long ToUnixTime(DateTime time)
	{
		// The cast drops fractional seconds; ToUniversalTime treats an Unspecified time as local.
		return (long)(time.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
	}

	public static DateTime ToDateTime(long unixTime)
	{
		return UNIX_EPOCH.AddSeconds(unixTime).ToLocalTime();
	}

	/// <summary>
	/// その日の終わり (翌日0時)
	/// </summary>
	public static DateTime GetDateEndTime(DateTime time)
	{
		return time.Date.AddDays(1);
	}

	public static bool IsSameDay(DateTime a, DateTime b)
	{
		return a.Date == b.Date;
	}

	public static bool IsSameHour(DateTime a, DateTime b)
	{
		return IsSameDay(a, b) && a.Hour == b.Hour;
	}

	/// <summary>
	/// 残り時間の文字列 (00:00:00)
	/// </summary>
	public static string MakeRestTimeStr000000(long seconds)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}
		// Hours are not wrapped: 90061 seconds gives 25:01:01 and 360000 gives 100:00:00.
		return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}
}
