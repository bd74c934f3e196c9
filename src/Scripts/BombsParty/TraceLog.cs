/*
 * Thin wrappers that send messages, and exceptions with their stack traces, to the Unity console.
 */
using System;
using UnityEngine;

/// <summary>
/// ログ出力
/// </summary>
public static class TraceLog
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void Error(Exception e)
	{
		Debug.LogError(e.ToString());
	}
}
