/*
 * Schedules device notifications by ID after a delay in seconds, with text joined from title,
 * conjunction and content, and cancels them by ID.
 */
using System.Collections.Generic;

/// <summary>
/// 端末のローカル通知
/// </summary>
public static class LocalNotifyScript
{
	public class NotificationDefine
	{
		public string title;
		public string content;
		public string conjunction; // タイトルと本文のつなぎ
	}

	// 通知を予約 (seconds 秒後)
	public static void AddLocalPush(int id, long seconds, NotificationDefine define)
	{
		// A delay of zero or less schedules nothing.
		if (seconds <= 0)
		{
			return;
		}
		DeviceNotification.Schedule(id, seconds, define.title + define.conjunction + define.content);
	}

	// 予約した通知を取り消す
	public static void CancelLocalPushes(List<int> ids)
	{
		foreach (int id in ids)
		{
			DeviceNotification.Cancel(id);
		}
	}
}
