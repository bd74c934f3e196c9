using System;
using UnityEngine;

/// <summary>
/// よく使う Action を作る
/// </summary>
public static class ActionMaker
{
	/// <summary>
	/// URL を開く Action
	/// </summary>
	public static Action LinkTo(string url)
	{
		return () => { Application.OpenURL(url); };
	}
}
