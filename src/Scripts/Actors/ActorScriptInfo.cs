/*
 * Plain data for one actor entry in a talk script: its names and feeling, exit type, optional new
 * position, setting, and the model and message window types to use.
 */
using System;

using UnityEngine;

public class ActorScriptInfo
{
	public string actorNameDisplay;
	public string feeling;

	/// <summary>
	/// Read from actorSetting, so it is only available once actorSetting is assigned.
	/// </summary>
	public string actorName {
		get {
			return actorSetting.name;
		}
	}

	public ActorExitAction.ExitType exitType;
	public bool changePosition;
	public Vector3 position;
	public ActorSettingMap.ActorSetting actorSetting;
	public Type modelType ;
	public Type msgWindowType ;
}
