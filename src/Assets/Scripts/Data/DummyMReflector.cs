/*
 * Builds an in-memory reflector master table, plus fixed level-up requirement tables and a
 * tutorial reward set. GetDataList first registers each reflector with AddData, which allocates an
 * empty per-level array. It then fills every level slot with AddLevelInfo and returns all
 * reflectors sorted by rarity. The order matters: AddLevelInfo looks a reflector up by id and
 * writes into the array AddData created, so an id must be registered before any of its level rows.
 * Every call rebuilds all objects from scratch, so callers never share instances between calls.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 反射マスターのダミークラス
/// </summary>
public class DummyMReflector
{
	/// <summary>レベルアップに必要な同種反射数</summary>
	public static readonly int[] LVUP_NEED_NUM = {
		0,2,4,8,16,32,64,128,256,512
	};

	/// <summary>レベルアップに必要なコイン数</summary>
	public static readonly int[,] LVUP_NEED_COIN = {
		{0,0,0,0},
		{40,100,400,2000},
		{90,225,900,4500},
		{200,500,2000,10000},
		{440,1100,4400,22000},
		{960,2400,9600,48000},
		{2000,5000,20000,100000},
		{4300,10750,43000,215000},
		{9200,23000,92000,460000},
		{19000,47500,190000,950000}
	};

	/// <summary>演出上のチュートリアルボックスの中身</summary>
	public static Dictionary<MReflector,int> GetTutorialBoxRewards()
	{
		// Keys are MReflector objects resolved through MasterData, so they are matched with
		// MReflector's own equality. Assigning through the indexer replaces the count if the same
		// reflector comes back twice, rather than throwing.
		Dictionary<MReflector,int> rewards = new Dictionary<MReflector, int>();
		// Each value is how many of that reflector the box holds: ids 2 and 3 give two each and
		// the other six ids give one, so the box holds ten in total. Every id used here is also
		// registered in GetDataList.
		rewards[MasterData.GetMReflector(2)] = 2; // "3本足のガラステーブル"
		rewards[MasterData.GetMReflector(3)] = 2; // "議事の石版"
		rewards[MasterData.GetMReflector(18)] = 1; // "赤いペンキ"
		rewards[MasterData.GetMReflector(19)] = 1; // "白ウサギ"
		rewards[MasterData.GetMReflector(22)] = 1; // "タルト"
		rewards[MasterData.GetMReflector(5)] = 1; // "メイドウサギ"
		rewards[MasterData.GetMReflector(9)] = 1; // "濡れネズミ"
		// The literal 13 here has the same value as ID_OF_CHANGE_ON_FIELD. It stays correct only
		// while that constant is 13.
		rewards[MasterData.GetMReflector(13)] = 1; // "手押し車"
		return rewards;
	}

	/// <summary>
	/// Used as the id of the reflector registered with AddData below. Its AddLevelInfo rows use the
	/// literal 13, so changing this constant alone would leave those rows attached to a different
	/// id, or to none.
	/// </summary>
	public const int ID_OF_CHANGE_ON_FIELD = 13;

	/// <summary>
	/// Size of every levelInfos array. Level n is stored at index n-1, so valid levels are 1 to 10;
	/// level 10 lands at index 9.
	/// </summary>
	private const int MAX_LEVEL = 10;

    /// <summary>
    /// 反射情報リストを取得する
    /// </summary>
    /// <returns>The data list.</returns>
    public static List<MReflector> GetDataList()
    {
		// Keyed by reflectorId so AddLevelInfo can find the entry it fills. A second AddData with
		// the same id would replace the entry and lose any levels already added.
		var dict = new Dictionary<int,MReflector>(); // reflectorId->MReflector
		// リストの作成
		AddData(dict,1,ReflectorRarity.N,"マーマレードのビン");
		AddData(dict,2,ReflectorRarity.N,"3本足のガラステーブル");
		AddData(dict,3,ReflectorRarity.N,"議事の石板");
		AddData(dict,4,ReflectorRarity.SR,"ダイナ");
		AddData(dict,18,ReflectorRarity.N,"赤いペンキ");
		AddData(dict,19,ReflectorRarity.N,"白ウサギ");
		AddData(dict,20,ReflectorRarity.R,"謎の小瓶");
		AddData(dict,21,ReflectorRarity.SR,"公爵夫人");
		AddData(dict,22,ReflectorRarity.R,"タルト");
		AddData(dict,23,ReflectorRarity.SR,"グリフォン");
		AddData(dict,5,ReflectorRarity.R,"メイドウサギ");
		AddData(dict,6,ReflectorRarity.SR,"3月ウサギ");
		AddData(dict,7,ReflectorRarity.R,"トカゲのビル");
		AddData(dict,8,ReflectorRarity.SR,"眠りネズミ");
		AddData(dict,9,ReflectorRarity.R,"濡れネズミ");
		AddData(dict,10,ReflectorRarity.SR,"帽子屋");
		AddData(dict,11,ReflectorRarity.R,"水パイプ");
		AddData(dict,12,ReflectorRarity.SR,"公爵夫人の料理人");
		// Registered through the constant so this entry and GetTutorialBoxRewards agree on the id.
		AddData(dict,ID_OF_CHANGE_ON_FIELD,ReflectorRarity.R,"手押し車");
		AddData(dict,14,ReflectorRarity.SR,"ドードー");
		AddData(dict,15,ReflectorRarity.WR,"代用ウミガメ");
		AddData(dict,16,ReflectorRarity.WR,"チェシャネコ");
		AddData(dict,17,ReflectorRarity.WR,"ハートの女王");
		// Arguments are id, level (1-based), durability, damage bonus, effect type, timing, effect
		// value and effect range. Ids 1 to 4 carry no block effect, so type and timing are NONE
		// and value and range are 0. For id 1 the bonus rises evenly from 80 to 320 over nine
		// steps and is rounded: level 2 is 80 + 240/9 ≈ 106.7, stored as 107.
		AddLevelInfo(dict,1,1,1,80,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,1,2,1,107,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,1,3,1,133,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,1,4,1,160,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,1,5,1,187,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,1,6,1,213,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,1,7,1,240,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,1,8,1,267,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,1,9,1,293,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,1,10,1,320,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		// Id 2 keeps durability 3, and its bonus climbs by exactly 10 per level, from 30 to 120.
		AddLevelInfo(dict,2,1,3,30,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,2,2,3,40,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,2,3,3,50,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,2,4,3,60,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,2,5,3,70,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,2,6,3,80,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,2,7,3,90,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,2,8,3,100,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,2,9,3,110,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,2,10,3,120,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		// Id 3 keeps durability 5, and its bonus goes from 20 to 80 in rounded steps of 60/9 ≈
		// 6.67: level 2 is 26.67, stored as 27.
		AddLevelInfo(dict,3,1,5,20,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,3,2,5,27,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,3,3,5,33,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,3,4,5,40,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,3,5,5,47,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,3,6,5,53,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,3,7,5,60,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,3,8,5,67,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,3,9,5,73,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,3,10,5,80,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		// For id 4, durability rises in steps (3, 4, 5, 6). At each step the bonus drops slightly,
		// as in level 2 (3/95) to level 3 (4/93), and level 8 (5/191) to level 9 (6/184).
		AddLevelInfo(dict,4,1,3,70,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,4,2,3,95,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,4,3,4,93,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,4,4,4,117,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,4,5,4,143,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,4,6,5,138,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,4,7,5,163,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,4,8,5,191,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,4,9,6,184,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		AddLevelInfo(dict,4,10,6,210,BlockEffectType.NONE,BlockEffectTiming.NONE,0,0);
		// Id 5 adds combo on hit with value 1 and range 0. Only durability changes, from 3 to 12
		// (level + 2), and the bonus stays at 15.
		AddLevelInfo(dict,5,1,3,15,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,5,2,4,15,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,5,3,5,15,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,5,4,6,15,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,5,5,7,15,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,5,6,8,15,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,5,7,9,15,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,5,8,10,15,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,5,9,11,15,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,5,10,12,15,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,1,0);
		// Id 6 is the same combo effect with value 2. Durability is level + 1 (2 to 11), and the
		// bonus is fixed at 20.
		AddLevelInfo(dict,6,1,2,20,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,2,0);
		AddLevelInfo(dict,6,2,3,20,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,2,0);
		AddLevelInfo(dict,6,3,4,20,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,2,0);
		AddLevelInfo(dict,6,4,5,20,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,2,0);
		AddLevelInfo(dict,6,5,6,20,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,2,0);
		AddLevelInfo(dict,6,6,7,20,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,2,0);
		AddLevelInfo(dict,6,7,8,20,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,2,0);
		AddLevelInfo(dict,6,8,9,20,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,2,0);
		AddLevelInfo(dict,6,9,10,20,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,2,0);
		AddLevelInfo(dict,6,10,11,20,BlockEffectType.ADD_COMBO,BlockEffectTiming.HIT,2,0);
		// Id 7 draws one card when broken. Durability falls from 8 to 3 while the bonus grows from
		// 0 to 30 in rounded thirds (3, 7, 10, ...).
		AddLevelInfo(dict,7,1,8,0,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,1,0);
		AddLevelInfo(dict,7,2,7,3,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,1,0);
		AddLevelInfo(dict,7,3,7,7,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,1,0);
		AddLevelInfo(dict,7,4,6,10,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,1,0);
		AddLevelInfo(dict,7,5,6,13,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,1,0);
		AddLevelInfo(dict,7,6,5,17,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,1,0);
		AddLevelInfo(dict,7,7,5,20,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,1,0);
		AddLevelInfo(dict,7,8,4,23,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,1,0);
		AddLevelInfo(dict,7,9,4,27,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,1,0);
		AddLevelInfo(dict,7,10,3,30,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,1,0);
		// Id 8 mirrors id 7 with value 2. Durability starts three higher (11 down to 6), and the
		// bonus follows the same 0 to 30 curve.
		AddLevelInfo(dict,8,1,11,0,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,2,0);
		AddLevelInfo(dict,8,2,10,3,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,2,0);
		AddLevelInfo(dict,8,3,10,7,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,2,0);
		AddLevelInfo(dict,8,4,9,10,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,2,0);
		AddLevelInfo(dict,8,5,9,13,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,2,0);
		AddLevelInfo(dict,8,6,8,17,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,2,0);
		AddLevelInfo(dict,8,7,8,20,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,2,0);
		AddLevelInfo(dict,8,8,7,23,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,2,0);
		AddLevelInfo(dict,8,9,7,27,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,2,0);
		AddLevelInfo(dict,8,10,6,30,BlockEffectType.DRAW_CARD,BlockEffectTiming.BROKEN,2,0);
		// Id 9 deals range-1 damage when broken, with durability fixed at 3 and no bonus. The
		// value runs from 25 to 100 in steps of 75/9 with the fraction dropped: level 3 is 25 +
		// 16.67 = 41.67, stored as 41.
		AddLevelInfo(dict,9,1,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,25,1);
		AddLevelInfo(dict,9,2,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,33,1);
		AddLevelInfo(dict,9,3,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,41,1);
		AddLevelInfo(dict,9,4,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,50,1);
		AddLevelInfo(dict,9,5,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,58,1);
		AddLevelInfo(dict,9,6,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,66,1);
		AddLevelInfo(dict,9,7,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,75,1);
		AddLevelInfo(dict,9,8,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,83,1);
		AddLevelInfo(dict,9,9,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,91,1);
		AddLevelInfo(dict,9,10,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,100,1);
		// Id 10 uses range 2 with the same durability and zero bonus. Its value starts at 15 and
		// grows by exactly 5 per level, reaching 60.
		AddLevelInfo(dict,10,1,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,15,2);
		AddLevelInfo(dict,10,2,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,20,2);
		AddLevelInfo(dict,10,3,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,25,2);
		AddLevelInfo(dict,10,4,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,30,2);
		AddLevelInfo(dict,10,5,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,35,2);
		AddLevelInfo(dict,10,6,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,40,2);
		AddLevelInfo(dict,10,7,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,45,2);
		AddLevelInfo(dict,10,8,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,50,2);
		AddLevelInfo(dict,10,9,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,55,2);
		AddLevelInfo(dict,10,10,3,0,BlockEffectType.RANGE_DAMAGE,BlockEffectTiming.BROKEN,60,2);
		// Id 11 paralyses at range 1 when broken, with durability 1. The bonus grows 20 per level
		// (60 to 240). The value runs from 10 to 40 with fractions dropped: level 3 is 16.67,
		// stored as 16.
		AddLevelInfo(dict,11,1,1,60,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,10,1);
		AddLevelInfo(dict,11,2,1,80,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,13,1);
		AddLevelInfo(dict,11,3,1,100,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,16,1);
		AddLevelInfo(dict,11,4,1,120,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,20,1);
		AddLevelInfo(dict,11,5,1,140,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,23,1);
		AddLevelInfo(dict,11,6,1,160,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,26,1);
		AddLevelInfo(dict,11,7,1,180,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,30,1);
		AddLevelInfo(dict,11,8,1,200,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,33,1);
		AddLevelInfo(dict,11,9,1,220,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,36,1);
		AddLevelInfo(dict,11,10,1,240,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,40,1);
		// Id 12 paralyses at range 2. The bonus goes from 100 to 400 in rounded thirds (133, 167,
		// 200). The value goes from 5 to 20 with fractions dropped: level 2 is 6.67, stored as 6.
		AddLevelInfo(dict,12,1,1,100,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,5,2);
		AddLevelInfo(dict,12,2,1,133,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,6,2);
		AddLevelInfo(dict,12,3,1,167,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,8,2);
		AddLevelInfo(dict,12,4,1,200,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,10,2);
		AddLevelInfo(dict,12,5,1,233,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,11,2);
		AddLevelInfo(dict,12,6,1,267,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,13,2);
		AddLevelInfo(dict,12,7,1,300,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,15,2);
		AddLevelInfo(dict,12,8,1,333,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,16,2);
		AddLevelInfo(dict,12,9,1,367,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,18,2);
		AddLevelInfo(dict,12,10,1,400,BlockEffectType.PARALYSIS,BlockEffectTiming.BROKEN,20,2);
		// Rows for id 13 use the literal, not ID_OF_CHANGE_ON_FIELD. Card duplicate with value 2,
		// timing OTHER and durability 2. The bonus goes from 0 to 50 in rounded steps of 50/9:
		// level 2 is 5.56, stored as 6.
		AddLevelInfo(dict,13,1,2,0,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,13,2,2,6,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,13,3,2,11,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,13,4,2,17,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,13,5,2,22,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,13,6,2,28,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,13,7,2,33,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,13,8,2,39,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,13,9,2,44,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,13,10,2,50,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,2,0);
		// Id 14 duplicates with value 3 at durability 1. The bonus goes from 0 to 150 in rounded
		// steps of 16.67 (17, 33, 50, ...).
		AddLevelInfo(dict,14,1,1,0,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,3,0);
		AddLevelInfo(dict,14,2,1,17,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,3,0);
		AddLevelInfo(dict,14,3,1,33,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,3,0);
		AddLevelInfo(dict,14,4,1,50,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,3,0);
		AddLevelInfo(dict,14,5,1,67,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,3,0);
		AddLevelInfo(dict,14,6,1,83,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,3,0);
		AddLevelInfo(dict,14,7,1,100,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,3,0);
		AddLevelInfo(dict,14,8,1,117,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,3,0);
		AddLevelInfo(dict,14,9,1,133,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,3,0);
		AddLevelInfo(dict,14,10,1,150,BlockEffectType.CARD_DUPLICATE,BlockEffectTiming.OTHER,3,0);
		// Id 15 turns on hit with value 0 and durability 5. The bonus goes from 50 to 300 in
		// rounded steps of 250/9: level 2 is 77.78, stored as 78.
		AddLevelInfo(dict,15,1,5,50,BlockEffectType.TURN_RIGHT,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,15,2,5,78,BlockEffectType.TURN_RIGHT,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,15,3,5,106,BlockEffectType.TURN_RIGHT,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,15,4,5,133,BlockEffectType.TURN_RIGHT,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,15,5,5,161,BlockEffectType.TURN_RIGHT,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,15,6,5,189,BlockEffectType.TURN_RIGHT,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,15,7,5,217,BlockEffectType.TURN_RIGHT,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,15,8,5,244,BlockEffectType.TURN_RIGHT,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,15,9,5,272,BlockEffectType.TURN_RIGHT,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,15,10,5,300,BlockEffectType.TURN_RIGHT,BlockEffectTiming.HIT,0,0);
		// Id 16 applies the through effect on hit with value 1 and durability 3. The bonus goes
		// from 120 to 720 in rounded steps of 66.67: level 2 is 186.67, stored as 187.
		AddLevelInfo(dict,16,1,3,120,BlockEffectType.THROUGH,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,16,2,3,187,BlockEffectType.THROUGH,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,16,3,3,253,BlockEffectType.THROUGH,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,16,4,3,320,BlockEffectType.THROUGH,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,16,5,3,387,BlockEffectType.THROUGH,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,16,6,3,453,BlockEffectType.THROUGH,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,16,7,3,520,BlockEffectType.THROUGH,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,16,8,3,587,BlockEffectType.THROUGH,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,16,9,3,653,BlockEffectType.THROUGH,BlockEffectTiming.HIT,1,0);
		AddLevelInfo(dict,16,10,3,720,BlockEffectType.THROUGH,BlockEffectTiming.HIT,1,0);
		// Id 17 ignites on hit at durability 1. The bonus goes from 777 to 5000 in rounded steps
		// of 4223/9 ≈ 469.2: level 4 is 2184.67, stored as 2185.
		AddLevelInfo(dict,17,1,1,777,BlockEffectType.IGNITION,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,17,2,1,1246,BlockEffectType.IGNITION,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,17,3,1,1715,BlockEffectType.IGNITION,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,17,4,1,2185,BlockEffectType.IGNITION,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,17,5,1,2654,BlockEffectType.IGNITION,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,17,6,1,3123,BlockEffectType.IGNITION,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,17,7,1,3592,BlockEffectType.IGNITION,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,17,8,1,4062,BlockEffectType.IGNITION,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,17,9,1,4531,BlockEffectType.IGNITION,BlockEffectTiming.HIT,0,0);
		AddLevelInfo(dict,17,10,1,5000,BlockEffectType.IGNITION,BlockEffectTiming.HIT,0,0);
		// Id 18 adds guides to the deck with value 2, timing OTHER and durability 5. The bonus
		// goes from 17 to 70 in rounded steps of 53/9: level 2 is 22.9, stored as 23.
		AddLevelInfo(dict,18,1,5,17,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,18,2,5,23,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,18,3,5,29,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,18,4,5,35,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,18,5,5,41,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,18,6,5,46,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,18,7,5,52,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,18,8,5,58,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,18,9,5,64,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,18,10,5,70,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		// Id 19 uses the same deck guide effect. Durability is level + 2 (3 to 12), while the
		// bonus grows only slowly, from 25 to 35.
		AddLevelInfo(dict,19,1,3,25,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,19,2,4,26,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,19,3,5,27,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,19,4,6,28,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,19,5,7,29,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,19,6,8,31,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,19,7,9,32,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,19,8,10,33,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,19,9,11,34,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		AddLevelInfo(dict,19,10,12,35,BlockEffectType.DECK_ADD_GUIDE,BlockEffectTiming.OTHER,2,0);
		// Id 20 adds deck score with value 5 at durability 3. The bonus is exactly 15 times the
		// level.
		AddLevelInfo(dict,20,1,3,15,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,5,0);
		AddLevelInfo(dict,20,2,3,30,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,5,0);
		AddLevelInfo(dict,20,3,3,45,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,5,0);
		AddLevelInfo(dict,20,4,3,60,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,5,0);
		AddLevelInfo(dict,20,5,3,75,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,5,0);
		AddLevelInfo(dict,20,6,3,90,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,5,0);
		AddLevelInfo(dict,20,7,3,105,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,5,0);
		AddLevelInfo(dict,20,8,3,120,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,5,0);
		AddLevelInfo(dict,20,9,3,135,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,5,0);
		AddLevelInfo(dict,20,10,3,150,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,5,0);
		// Id 21 adds deck score with value 10 at durability 2. The bonus goes from 20 to 360 in
		// rounded steps of 340/9: level 2 is 57.78, stored as 58.
		AddLevelInfo(dict,21,1,2,20,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,10,0);
		AddLevelInfo(dict,21,2,2,58,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,10,0);
		AddLevelInfo(dict,21,3,2,96,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,10,0);
		AddLevelInfo(dict,21,4,2,133,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,10,0);
		AddLevelInfo(dict,21,5,2,171,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,10,0);
		AddLevelInfo(dict,21,6,2,209,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,10,0);
		AddLevelInfo(dict,21,7,2,247,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,10,0);
		AddLevelInfo(dict,21,8,2,284,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,10,0);
		AddLevelInfo(dict,21,9,2,322,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,10,0);
		AddLevelInfo(dict,21,10,2,360,BlockEffectType.DECK_ADD_SCORE,BlockEffectTiming.OTHER,10,0);
		// Id 22 generates energy when broken. The value rises by 1 per level and by 2 for the last
		// step (18 to 20). Durability steps up at levels 3, 6 and 9, and at levels 6 and 9 the
		// bonus stays level or dips (43 to 43, 62 to 60).
		AddLevelInfo(dict,22,1,3,15,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,10,0);
		AddLevelInfo(dict,22,2,3,23,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,11,0);
		AddLevelInfo(dict,22,3,4,25,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,12,0);
		AddLevelInfo(dict,22,4,4,33,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,13,0);
		AddLevelInfo(dict,22,5,4,43,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,14,0);
		AddLevelInfo(dict,22,6,5,43,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,15,0);
		AddLevelInfo(dict,22,7,5,52,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,16,0);
		AddLevelInfo(dict,22,8,5,62,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,17,0);
		AddLevelInfo(dict,22,9,6,60,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,18,0);
		AddLevelInfo(dict,22,10,6,70,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,20,0);
		// Id 23 doubles id 22's energy value (20 to 40) at lower durability (2 to 4). The bonus
		// drops where durability steps up: level 3 (2/73) to level 4 (3/71), and level 7 (3/156)
		// to level 8 (4/142).
		AddLevelInfo(dict,23,1,2,20,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,20,0);
		AddLevelInfo(dict,23,2,2,44,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,22,0);
		AddLevelInfo(dict,23,3,2,73,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,24,0);
		AddLevelInfo(dict,23,4,3,71,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,26,0);
		AddLevelInfo(dict,23,5,3,96,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,28,0);
		AddLevelInfo(dict,23,6,3,124,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,31,0);
		AddLevelInfo(dict,23,7,3,156,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,33,0);
		AddLevelInfo(dict,23,8,4,142,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,35,0);
		AddLevelInfo(dict,23,9,4,170,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,37,0);
		AddLevelInfo(dict,23,10,4,200,BlockEffectType.GENERATE_ENERGY,BlockEffectTiming.BROKEN,40,0);
		// OrderBy sorts by the enum's underlying integer, ascending, and is stable, so equal
		// rarities keep the order in which the dictionary enumerates them. ToList returns a new
		// list on every call.
		return
            dict.Values
                .OrderBy(d => (int)d.rarity)
                .ToList();
    }

    /// <summary>
    /// Creates a reflector whose levelInfos array has MAX_LEVEL slots. The slots hold their default
    /// value until AddLevelInfo fills them. Any level never filled stays at that default.
    /// </summary>
    private static void AddData(Dictionary<int,MReflector> dict, int reflectorId, ReflectorRarity rarity, string name)
    {
        var reflector = new MReflector
        {
            reflectorId = reflectorId,
            rarity = rarity,
            name = name,
			levelInfos = new MReflector.LevelInfo[MAX_LEVEL]
        };
        // Indexer assignment overwrites silently instead of throwing on a duplicate id.
        dict[reflectorId] = reflector;
    }

	/// <summary>
	/// Fills one level slot of an already registered reflector. It requires an earlier AddData for
	/// reflectorId and a level between 1 and MAX_LEVEL. Calling it again for the same id and level
	/// replaces the earlier row.
	/// </summary>
	private static void AddLevelInfo(
		Dictionary<int,MReflector> dict, 
		int reflectorId, int level, 
		int durability, 
		int damageBonus, 
		BlockEffectType type, BlockEffectTiming timing, int effectValue, int effectRange)
	{
		// Each level gets its own BlockEffect instance, so changing one level's effect never
		// touches another level.
		var info = new MReflector.LevelInfo
		{
			durability = durability,
			damageBonus = damageBonus,
			blockEffect = new BlockEffect()
			{
				type = type,
				timing = timing,
				value = effectValue,
				range = effectRange
			}
		};
		// The Dictionary indexer throws KeyNotFoundException when reflectorId was never passed to
		// AddData.
		var reflector = dict[reflectorId];
		// Converts the 1-based level to an array index. Level 0 or any level above MAX_LEVEL
		// throws IndexOutOfRangeException.
		reflector.levelInfos[level-1] = info;
	}
}
