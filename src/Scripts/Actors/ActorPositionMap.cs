/*
 * A lazily built table from position names to stage offsets along x (±180 and ±270). Get falls
 * back to Vector3.zero for unknown names, so HasKey is the way to tell whether a name is known.
 */
using System.Collections.Generic;

using UnityEngine;

public class ActorPositionMap
{
	private static Dictionary<string,Vector3> _map ;

	/// <summary>
	/// Built once on first use; later calls return at once.
	/// </summary>
	private static void InitMap(){
		if( _map != null ){
			return ;
		}
		var map = new Dictionary<string,Vector3>();
		map["最右"] = new Vector3(270,0,0);
		map["右"] = new Vector3(180,0,0);
		map["左"] = new Vector3(-180,0,0);
		map["最左"] = new Vector3(-270,0,0);
		_map = map;
	}

	public static bool HasKey( string jpnName ){
		InitMap();
		return _map.ContainsKey(jpnName);
	}

	public static Vector3 Get( string jpnName ) {
		InitMap();
		return _map.ContainsKey(jpnName) ? _map[jpnName] : Vector3.zero;
	}
}
