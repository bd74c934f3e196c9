/*
 * Maps an exit name to an exit type: only "バタンキュー" gives EXIT_DOWN, and any other string,
 * including null, gives NORMAL.
 */
using UnityEngine;

public class ActorExitAction
{
	public enum ExitType {
		NORMAL
	   ,EXIT_DOWN
	}

	public static ActorExitAction.ExitType Get( string name ) {
		if( name == "バタンキュー" ) {
			return ActorExitAction.ExitType.EXIT_DOWN;
		}
		else{
			return ActorExitAction.ExitType.NORMAL;
		}
	}
}
