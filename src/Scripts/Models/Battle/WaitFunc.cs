using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 複数の待ち条件をまとめて待つ
/// </summary>
public class WaitFunc
{
	/// <summary>
	/// 待ち条件 (true の間は待つ)
	/// </summary>
	private List<Func<bool>> _waitList = new List<Func<bool>>();

	/// <summary>
	/// 待ち条件が一つでもあるか
	/// </summary>
	public bool hasAnyElement { get { return _waitList.Count > 0; } }

	/// <summary>
	/// 今から指定秒数を待つ
	/// </summary>
	public void AddWaitTimeSeconds(float seconds)
	{
		float endTime = Time.time + seconds;
		_waitList.Add(() => Time.time < endTime);
	}

	/// <summary>
	/// func が true を返す間待つ
	/// </summary>
	public void AddWaitWhile(Func<bool> func)
	{
		_waitList.Add(func);
	}

	/// <summary>
	/// 別の WaitFunc の待ち条件を加える (null は待ちなし)
	/// </summary>
	public void AddWaitFunc(WaitFunc waitFunc)
	{
		if (waitFunc != null)
		{
			_waitList.AddRange(waitFunc._waitList);
		}
	}

	/// <summary>
	/// すべての待ち条件が終わるまで待つ YieldInstruction
	/// </summary>
	public WaitWhile CreateWaitWhile()
	{
		return new WaitWhile(IsWaiting);
	}

	private bool IsWaiting()
	{
		foreach (Func<bool> func in _waitList)
		{
			if (func())
			{
				return true;
			}
		}
		return false;
	}
}
