/*
 * Runs coroutines on one persistent object created on first use, so they keep running across scene
 * loads. The same object schedules a device notification when the app pauses and cancels it on
 * resume.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// シーン上のオブジェクトに依存せずにコルーチンを実行する
/// (シーンを切り替えても止まらない)
/// </summary>
public static class BackgroundThread
{
	/// <summary>
	/// コルーチンを実行する隠しオブジェクト
	/// </summary>
	private class Runner : MonoBehaviour
	{
		/// <summary>
		/// アプリがバックグラウンドに回ると端末の通知を予約し、戻ると取り消す
		/// </summary>
		void OnApplicationPause(bool pause)
		{
			if (pause)
			{
				NotificationFunc.ScheduleNotification();
			}
			else
			{
				NotificationFunc.ScheduleCancel();
			}
		}
	}

	private static Runner _runner;

	public static Coroutine Start(IEnumerator routine)
	{
		if (_runner == null)
		{
			GameObject go = new GameObject("BackgroundThread");
			Object.DontDestroyOnLoad(go);
			_runner = go.AddComponent<Runner>();
		}
		return _runner.StartCoroutine(routine);
	}
}
