/*
 * Maps talk-script sound names to SeDefine and BgmDefine values. Each dictionary is built lazily
 * on its first lookup and reused afterwards. Names must match a key exactly, and an unknown name
 * returns null instead of throwing.
 */
using UnityEngine;
using System.Collections.Generic;

public class TalkSoundMap {

	static Dictionary<string, SeDefine> _seMap;
	static Dictionary<string, BgmDefine> _bgmMap;

	static void InitSeMap() {
		if (_seMap != null) {
			return;
		}
		_seMap = new Dictionary<string, SeDefine>() {
			{ "通信呼び出し", SeDefine.TALK_CALL_BELL},
			{ "通信画面表示", SeDefine.TALK_CALL_OPEN},
			{ "ハリセン", SeDefine.TALK_HARISEN},
			{ "アラート", SeDefine.TALK_ALERT},
			{ "爆発", SeDefine.EXPLODE4},
		};
	}

	public static SeDefine GetSeDefine(string jpnName) {
		InitSeMap();
		if (_seMap.ContainsKey(jpnName)) {
			return _seMap[jpnName];
		}
		return null;
	}

	static void InitBgmMap() {
		if (_bgmMap != null) {
			return;
		}
		_bgmMap =new Dictionary<string, BgmDefine>(){
			{"通常", BgmDefine.TALK_NORMAL},
			{"戦闘準備", BgmDefine.TALK_BATTLE_READY},
			{"緊迫", BgmDefine.TALK_EMERGENCY},
			{"ギャグ", BgmDefine.TALK_GAG},
			{"シリアス", BgmDefine.TALK_SERIOUS},
			{"通常バトル", BgmDefine.BATTLE1},
		};
	}
	
	public static BgmDefine GetBgmDefine(string jpnName) {
		InitBgmMap();
		if (_bgmMap.ContainsKey(jpnName)) {
			return _bgmMap[jpnName];
		}
		return null;
	}
}
