/*
 * Holds one configured block effect and answers two questions about it: whether its type may fire
 * at its configured timing, and what display labels to show for it. IsValidEffect and GetTimingStr
 * both rest on IsTiming, which compares the single timing field against a list of allowed timings.
 * GetEffectLabel fills a BlockEffectLabel according to the effect type. When it is also given the
 * next level's effect, it adds the increase in value or the next range size, so a level-up can be
 * previewed.
 */
using UnityEngine;

/// <summary>
/// ブロック効果
/// </summary>
public class BlockEffect {
	public BlockEffectTiming timing;
	public BlockEffectType type;
	public RangeType rangeType;
	public int range;
	public int value;
	public int targetId;
	// GroupID(マニュアルで説明したブロックタイプの数値に該当)
	public int groupId;

	/// <summary>
	/// あるタイミングかしらべる
	/// </summary>
	public bool IsTiming(params BlockEffectTiming[] tms) {
		// True when timing equals any of the given timings; with no arguments the loop never runs
		// and the result is false.
		foreach(BlockEffectTiming tm in tms) {
			if(tm == timing) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 使えるエフェクトか
	/// </summary>
	public bool IsValidEffect() {
		// Each effect type is valid only at certain timings: for example ADD_COMBO set to TURN_END
		// fails, and THROUGH passes only at HIT. NONE is accepted at any timing, and every type
		// not listed here, including the deck types, must use OTHER.
		switch(type) {
		case BlockEffectType.NONE:
			return true;
		case BlockEffectType.ADD_COMBO:
		case BlockEffectType.DRAW_CARD:
		case BlockEffectType.TURN_RIGHT:
		case BlockEffectType.IGNITION:
		case BlockEffectType.GENERATE_ENERGY:
		case BlockEffectType.MUL_COMBO:
		case BlockEffectType.RECOVER_BOMB:
		case BlockEffectType.ADD_PENETRATE:
			return IsTiming(BlockEffectTiming.BROKEN, BlockEffectTiming.HIT);
		case BlockEffectType.THROUGH:
			return IsTiming(BlockEffectTiming.HIT);
		case BlockEffectType.RANGE_DAMAGE:
		case BlockEffectType.PARALYSIS:
			return IsTiming(BlockEffectTiming.BROKEN, BlockEffectTiming.HIT, BlockEffectTiming.TURN_END);
		case BlockEffectType.SUMMON_ENEMY:
		case BlockEffectType.SUMMON_GIMMICK:
			return IsTiming(BlockEffectTiming.BROKEN, BlockEffectTiming.TURN_END);
		case BlockEffectType.BLOW_OFF_USER_OBJECTS:
		case BlockEffectType.SMASH_USER_OBJECTS:
		case BlockEffectType.MOVE_RANDOM:
		case BlockEffectType.MOVE_STRAIGHT:
			return IsTiming(BlockEffectTiming.TURN_END);
		default:
			return IsTiming(BlockEffectTiming.OTHER);
		}
	}

	/// <summary>
	/// タイミングラベル取得
	/// </summary>
	string GetTimingStr() {
		// Checked in the order BROKEN, HIT, TURN_END; any other timing gets the fallback label.
		// GetEffectLabel places the result at the start of most explanation texts.
		if(IsTiming(BlockEffectTiming.BROKEN)) {
			return "破壊時";
		}
		if(IsTiming(BlockEffectTiming.HIT)) {
			return "反射時";
		}
		if(IsTiming(BlockEffectTiming.TURN_END)) {
			return "ターン終了時";
		}
		return "その他";
	}

	/// <summary>
	/// Plain holder for the display texts; the fields that a given effect type does not use stay
	/// null.
	/// </summary>
	public class BlockEffectLabel {
		public string explanation;
		public string rangeLabel;
		public string rangeText;
		public string rangeAddText;
		public string valueLabel;
		public string valueText;
		public string valueAddText;
	}

	/// <summary>
	/// 情報ラベル取得
	/// </summary>
	public BlockEffectLabel GetEffectLabel() {
		// Same as passing no next level, so none of the add texts are filled.
		return GetEffectLabel(null);
	}

	/// <summary>
	/// 情報ラベル取得
	/// </summary>
	public BlockEffectLabel GetEffectLabel(BlockEffect nextLv) {
		// Each branch fills the explanation and, for types with a number, the value label and
		// text. The add texts are set only when nextLv is given and its value or range differs, so
		// equal levels show no increase.
		BlockEffectLabel elabel = new BlockEffectLabel();
		if(type == BlockEffectType.ADD_COMBO) {
			elabel.explanation = string.Format("{0}、追加でエネルギーを獲得する", GetTimingStr());
			elabel.valueLabel = "獲得エネルギー";
			elabel.valueText = string.Format("+{0}", value);
			if(nextLv != null && nextLv.value != value) {
				// Shows the difference, not the next value: a current value of 3 and a next value
				// of 5 give +2.
				elabel.valueAddText = string.Format("+{0}", nextLv.value - value);
			}
			return elabel;
		}
		if(type == BlockEffectType.DRAW_CARD) {
			elabel.explanation = string.Format("{0}、リフレクターを補充する。ガイドの距離が少し縮む", GetTimingStr());
			elabel.valueLabel = "補充数";
			elabel.valueText = string.Format("{0}", value);
			if(nextLv != null && nextLv.value != value) {
				elabel.valueAddText = string.Format("+{0}", nextLv.value - value);
			}
			return elabel;
		}
		if(type == BlockEffectType.IGNITION) {
			elabel.explanation = string.Format("{0}、アリス爆弾を起爆する", GetTimingStr());
			return elabel;
		}
		if(type == BlockEffectType.TURN_RIGHT) {
			elabel.explanation = string.Format("{0}、左ではなく右に曲がる", GetTimingStr());
			return elabel;
		}
		if(type == BlockEffectType.THROUGH) {
			elabel.explanation = string.Format("ターン中、一定回数だけ反射せずに貫通する", GetTimingStr());
			elabel.valueLabel = "貫通回数";
			elabel.valueText = string.Format("{0}", value);
			if(nextLv != null && nextLv.value != value) {
				elabel.valueAddText = string.Format("+{0}", nextLv.value - value);
			}
			return elabel;
		}
		if(type == BlockEffectType.RANGE_DAMAGE) {
			elabel.explanation = string.Format("{0}、一定範囲の敵にダメージ", GetTimingStr());
			elabel.valueLabel = "ダメージ";
			elabel.valueText = string.Format("{0}", value);
			if(nextLv != null && nextLv.value != value) {
				elabel.valueAddText = string.Format("+{0}", nextLv.value - value);
			}
			elabel.rangeLabel = "範囲";
			// range counts cells outward from the centre, so the square side is range*2+1: range 1
			// gives 3x3 and range 2 gives 5x5.
			elabel.rangeText = string.Format("{0}x{0}", range * 2 + 1);
			if(nextLv != null && nextLv.range != range) {
				// Unlike the value, the range add text shows the next level's full size, for
				// example "> 5x5" when the next range is 2.
				elabel.rangeAddText = string.Format("> {0}x{0}", nextLv.range * 2 + 1);
			}
			return elabel;
		}
		if(type == BlockEffectType.PARALYSIS) {
			elabel.explanation = string.Format("{0}、一定範囲の敵をターン終了時まで行動不能にする", GetTimingStr());
			elabel.valueLabel = "ダメージ";
			elabel.valueText = string.Format("{0}", value);
			if(nextLv != null && nextLv.value != value) {
				elabel.valueAddText = string.Format("+{0}", nextLv.value - value);
			}
			elabel.rangeLabel = "範囲";
			elabel.rangeText = string.Format("{0}x{0}", range * 2 + 1);
			if(nextLv != null && nextLv.range != range) {
				elabel.rangeAddText = string.Format("> {0}x{0}", nextLv.range * 2 + 1);
			}
			return elabel;
		}
		if(type == BlockEffectType.CARD_DUPLICATE) {
			elabel.explanation = string.Format("複数のリフレクターを配置することができる", GetTimingStr());
			elabel.valueLabel = "配置可能数";
			elabel.valueText = string.Format("{0}", value);
			if(nextLv != null && nextLv.value != value) {
				elabel.valueAddText = string.Format("+{0}", nextLv.value - value);
			}
			return elabel;
		}
		if(type == BlockEffectType.DECK_ADD_GUIDE) {
			elabel.explanation = string.Format("ガイドの距離が少し伸びる", GetTimingStr());
			return elabel;
		}
		if(type == BlockEffectType.DECK_ADD_SCORE) {
			elabel.explanation = string.Format("獲得スコアが増加", GetTimingStr());
			elabel.valueLabel = "獲得スコア";
			elabel.valueText = string.Format("+{0}%", value);
			if(nextLv != null && nextLv.value != value) {
				elabel.valueAddText = string.Format("+{0}%", nextLv.value - value);
			}
			return elabel;
		}
		if(type == BlockEffectType.DECK_ADD_ITEM_RATE) {
			elabel.explanation = string.Format("アイテムの出現率が少し上がる", GetTimingStr());
			elabel.valueLabel = "出現確率";
			elabel.valueText = string.Format("+{0}%", value);
			if(nextLv != null && nextLv.value != value) {
				elabel.valueAddText = string.Format("+{0}%", nextLv.value - value);
			}
			return elabel;
		}
		if(type == BlockEffectType.DECK_ADD_ENERGY) {
			elabel.explanation = string.Format("ターン開始時、一定の確率でエネルギー結晶が出現する", GetTimingStr());
			elabel.valueLabel = "出現確率";
			elabel.valueText = string.Format("{0}%", value);
			if(nextLv != null && nextLv.value != value) {
				elabel.valueAddText = string.Format("+{0}%", nextLv.value - value);
			}
			return elabel;
		}
		if(type == BlockEffectType.GENERATE_ENERGY) {
			elabel.explanation = string.Format("{0}、エネルギー結晶が発生することがある", GetTimingStr());
			elabel.valueLabel = "発生率";
			elabel.valueText = string.Format("{0}%", value);
			if(nextLv != null && nextLv.value != value) {
				elabel.valueAddText = string.Format("+{0}%", nextLv.value - value);
			}
			return elabel;
		}

		// Types without a branch here, such as NONE or the summon and move types, get null, so
		// callers need to handle a missing label.
		return null;
	}
}
