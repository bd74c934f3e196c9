/*
 * Turns a named wait target from a script into a polling function over the Field component found
 * by tag. It returns null when no field object exists or the name is unknown; an unknown name also
 * opens an error dialog.
 */
using System;

using UnityEngine;

using BombsParty;

public class ActionWaitMap
{
	public static Func<bool> Get( string target ) {
		var actor = GameObject.FindGameObjectWithTag(TagName.Field.ToString());
		if( actor==null ){
			return null;
		}
		var field = actor.GetComponent<Field>();
		if( target == "ターンエンド" ){
			// The snapshot is -1 if play is already running. Otherwise it is the current bomb
			// count: with 3 bombs, the check is true while playing or while restBombs stays 3, and
			// false once idle with a different count.
			var rest = field.IsPlaying() ? -1 : field.restBombs;
			return ()=>{
				if( field.IsPlaying() ){
					return true;
				}
				if( field.restBombs == rest ){
					return true;
				}
				return false;
			};
		}
		// Both "ボス登場" and "バトル開始" return true until field.IsStarted() becomes true.
		if( target == "ボス登場" ) {
			return ()=>{
				return !field.IsStarted();
			};
		}
		if( target == "バトル開始" ) {
			return ()=>{
				return !field.IsStarted();
			};
		}
		DialogFunc.AddErrorDialog("Command Not Found.\n" + target );
		return null;
	}
}
