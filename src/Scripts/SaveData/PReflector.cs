/*
 * Saved state of one owned reflector. Its derived stats look up the master record by reflectorId
 * on every access and evaluate it at the current level.
 */
using System.Collections.Generic;

namespace BombsParty.SaveData
{
	/// <summary>
	/// 所持リフレクター
	/// </summary>
	public class PReflector
	{
		public int reflectorId;
		public int level;
		/// <summary>所持数 (レベルアップに使う)</summary>
		public int havingNum;
		/// <summary>デッキの位置 (0:デッキ外 1～:デッキ)</summary>
		public int deckPosIndex;

		public MReflector mData {
			get { return MasterData.GetMReflector( reflectorId ); }
		}

		public int durability {
			get { return mData.GetDurability( level ); }
		}

		public int damageBonus {
			get { return mData.GetDamageBonus( level ); }
		}

		public BlockEffect blockEffect {
			get { return mData.GetBlockEffect( level ); }
		}

		/// <summary>
		/// Holds at most one effect, and is empty when the level has none.
		/// </summary>
		public List<BlockEffect> blockEffects {
			get {
				var list = new List<BlockEffect>();
				if( blockEffect != null ) {
					list.Add( blockEffect );
				}
				return list;
			}
		}

		/// <summary>
		/// 次のレベルに必要な同種リフレクター数 (最大レベルなら0)
		/// </summary>
		public int GetNextLevelNeedExp() {
			if( level >= mData.MaxLevel ) {
				return 0;
			}
			return DummyMReflector.LVUP_NEED_NUM[level];
		}

		/// <summary>
		/// 次のレベルに必要なコイン数
		/// </summary>
		public int upgradePrice {
			get {
				if( level >= mData.MaxLevel ) {
					return 0;
				}
				// Both tables are indexed by the current level, which is below MaxLevel here; the
				// column is rarity minus 1, so rarity 1 uses column 0.
				return DummyMReflector.LVUP_NEED_COIN[level, (int)mData.rarity - 1];
			}
		}

		public bool IsEnableUpgrade {
			get {
				// Needs both a level below the cap and enough copies; the coin price is not
				// checked here.
				return level < mData.MaxLevel && havingNum >= GetNextLevelNeedExp();
			}
		}
	}
}
