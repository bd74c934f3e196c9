using System;
using UnityEngine;

/// <summary>
/// 1秒ごとに処理を呼ぶ (持ち主の Update から Update() を呼ぶ)
/// </summary>
public class TimeScheduler
{
	private Action _updatePerSecond;
	private bool _isStarted = false;
	private float _elapsed = 0f;

	/// <summary>
	/// 1秒ごとに呼ぶ処理を設定
	/// </summary>
	public void SetUpdatePerSecond(Action func)
	{
		_updatePerSecond = func;
	}

	/// <summary>
	/// 計測開始
	/// </summary>
	public void Start()
	{
		_isStarted = true;
		_elapsed = 0f;
	}

	/// <summary>
	/// 毎フレーム呼ぶ。1秒たつごとに処理を呼ぶ
	/// </summary>
	public void Update()
	{
		if (!_isStarted)
		{
			return;
		}
		_elapsed += Time.deltaTime;
		if (_elapsed < 1f)
		{
			return;
		}
		_elapsed %= 1f;
		if (_updatePerSecond != null)
		{
			_updatePerSecond();
		}
	}
}
