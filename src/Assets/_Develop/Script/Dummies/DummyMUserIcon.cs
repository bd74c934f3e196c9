/*
 * Builds the user icon table. GetDataList calls AddData once per icon, and AddData copies the id,
 * label, resource path and scale into a new MUserIcon, packing the two pivot floats into a
 * Vector2. Rows are appended in the written order, which runs alphabetically by icon id from
 * alice01 to tech7. Nothing here checks for duplicate ids or paths, and several rows do share a
 * resource path under different ids.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユーザーアイコンデータを作るクラス
/// </summary>
public class DummyMUserIcon
{
	/// <summary>
	/// ユーザーアイコンデータを作成
	/// </summary>
	/// <returns> ユーザーアイコンデータ </returns>
	public static List<MUserIcon> GetDataList()
	{
		// Rows are appended in call order; reordering the calls changes list order but not any
		// row's contents.
		List<MUserIcon> dataList = new List<MUserIcon>();

		// The arguments after the path are scale, pivot x and pivot y; for alice01 that is scale
		// 0.4 and pivot (0.45, 0.50).
		AddData(dataList, "alice01", "SDアリス", "Sprites/Tips/sd_alice", 0.4f, 0.45f, 0.50f);
		// Enemy sprite numbers run one below the id suffix, from ene02 on Enemy0001 to ene10 on
		// Enemy0009. ene01 instead uses Enemy0010 with a smaller 0.20 scale against 0.45 for the
		// rest.
		AddData(dataList, "ene01", "敵_エース", "Sprites/Enemies/Enemy0010", 0.20f, 0.50f, 0.50f);
		AddData(dataList, "ene02", "敵2", "Sprites/Enemies/Enemy0001", 0.45f, 0.50f, 0.50f);
		AddData(dataList, "ene03", "敵3", "Sprites/Enemies/Enemy0002", 0.45f, 0.50f, 0.50f);
		AddData(dataList, "ene04", "敵4", "Sprites/Enemies/Enemy0003", 0.45f, 0.50f, 0.50f);
		AddData(dataList, "ene05", "敵5", "Sprites/Enemies/Enemy0004", 0.45f, 0.50f, 0.50f);
		AddData(dataList, "ene06", "敵6", "Sprites/Enemies/Enemy0005", 0.45f, 0.50f, 0.50f);
		AddData(dataList, "ene07", "敵7", "Sprites/Enemies/Enemy0006", 0.45f, 0.50f, 0.50f);
		AddData(dataList, "ene08", "敵8", "Sprites/Enemies/Enemy0007", 0.45f, 0.50f, 0.50f);
		AddData(dataList, "ene09", "敵9", "Sprites/Enemies/Enemy0008", 0.45f, 0.50f, 0.50f);
		AddData(dataList, "ene10", "敵10", "Sprites/Enemies/Enemy0009", 0.45f, 0.50f, 0.50f);
		// item01–06 use PersonalItem sprites 0011–0013 and 0021–0023, the same numbers as the
		// battle-item reward ids in DummyMShopItem; item07–10 switch to FieldItems sprites.
		AddData(dataList, "item01", "アイテム", "Sprites/PersonalItem/PersonalItem0011", 0.40f, 0.50f, 0.50f);
		AddData(dataList, "item02", "アイテム2", "Sprites/PersonalItem/PersonalItem0012", 0.40f, 0.50f, 0.50f);
		AddData(dataList, "item03", "アイテム3", "Sprites/PersonalItem/PersonalItem0013", 0.40f, 0.50f, 0.50f);
		AddData(dataList, "item04", "アイテム4", "Sprites/PersonalItem/PersonalItem0021", 0.45f, 0.50f, 0.50f);
		AddData(dataList, "item05", "アイテム5", "Sprites/PersonalItem/PersonalItem0022", 0.40f, 0.50f, 0.50f);
		AddData(dataList, "item06", "アイテム6", "Sprites/PersonalItem/PersonalItem0023", 0.40f, 0.50f, 0.50f);
		AddData(dataList, "item07", "アイテム7", "Sprites/FieldItems/FieldItem0001", 0.40f, 0.50f, 0.50f);
		// item08 is the only item row with a pivot y of 0.49 instead of 0.50.
		AddData(dataList, "item08", "アイテム8", "Sprites/FieldItems/FieldItem0002", 0.35f, 0.50f, 0.49f);
		AddData(dataList, "item09", "アイテム9", "Sprites/FieldItems/FieldItem0003", 0.40f, 0.50f, 0.50f);
		AddData(dataList, "item10", "アイテム10", "Sprites/FieldItems/FieldItem0004", 0.40f, 0.50f, 0.50f);
		// jack1 and jack2 differ only in id; both point at jack_normal with the same scale and
		// pivot.
		AddData(dataList, "jack1", "ジャック_通常", "Sprites/Actors/jack_normal", 0.35f, 0.48f, 0.90f);
		AddData(dataList, "jack2", "ジャック_通常", "Sprites/Actors/jack_normal", 0.35f, 0.48f, 0.90f);
		AddData(dataList, "jack3", "ジャック_喜び", "Sprites/Actors/jack_happy", 0.35f, 0.48f, 0.90f);
		AddData(dataList, "jack4", "ジャック_怒り", "Sprites/Actors/jack_anger_bashful", 0.35f, 0.48f, 0.90f);
		AddData(dataList, "jack5", "ジャック_悲しみ", "Sprites/Actors/jack_sad", 0.35f, 0.48f, 0.90f);
		AddData(dataList, "jack6", "ジャック_驚き", "Sprites/Actors/jack_surprised", 0.35f, 0.48f, 0.90f);
		// Manga rows set scale and pivot per row, and several share a sprite with different
		// values: manga01 and manga02 both use Manga0002, as do manga06 and manga07 (Manga0010)
		// and manga10 and manga11 (Manga0016).
		AddData(dataList, "manga01", "マンガ", "Sprites/Manga/Manga0002", 1.00f, 0.20f, 0.370f);
		AddData(dataList, "manga02", "マンガ2", "Sprites/Manga/Manga0002", 0.90f, 0.520f, 0.370f);
		AddData(dataList, "manga03", "マンガ3", "Sprites/Manga/Manga0004", 1.00f, 0.600f, 0.220f);
		AddData(dataList, "manga04", "マンガ4", "Sprites/Manga/Manga0006", 1.00f, 0.730f, 0.330f);
		AddData(dataList, "manga05", "マンガ5", "Sprites/Manga/Manga0007", 0.9f, 0.30f, 0.600f);
		AddData(dataList, "manga06", "マンガ6", "Sprites/Manga/Manga0010", 0.9f, 0.33f, 0.650f);
		// Scales above 1.0 appear only among manga rows here, e.g. manga07 and manga08 at 1.3 and
		// manga11 at 1.2.
		AddData(dataList, "manga07", "マンガ7", "Sprites/Manga/Manga0010", 1.3f, 0.73f, 0.680f);
		AddData(dataList, "manga08", "マンガ8", "Sprites/Manga/Manga0012", 1.30f, 0.83f, 0.85f);
		AddData(dataList, "manga09", "マンガ9", "Sprites/Manga/Manga0015", 0.8f, 0.30f, 0.580f);
		AddData(dataList, "manga10", "マンガ10", "Sprites/Manga/Manga0016", 0.85f, 0.63f, 0.720f);
		AddData(dataList, "manga11", "マンガ11", "Sprites/Manga/Manga0016", 1.2f, 0.23f, 0.550f);
		AddData(dataList, "manga12", "マンガ12", "Sprites/Manga/Manga0017", 0.85f, 0.720f, 0.750f);
		AddData(dataList, "manga13", "マンガ13", "Sprites/Manga/Manga0019", 0.85f, 0.15f, 0.190f);
		// Operator rows share scale 0.35 and pivot y 0.88, with pivot x at 0.48, 0.50 or 0.55
		// depending on the row.
		AddData(dataList, "ope1", "アンネ_通常", "Sprites/Actors/operator_normal", 0.35f, 0.50f, 0.88f);
		AddData(dataList, "ope2", "アンネ_喜び", "Sprites/Actors/operator_happy", 0.35f, 0.48f, 0.88f);
		AddData(dataList, "ope3", "アンネ_怒り", "Sprites/Actors/operator_anger", 0.35f, 0.48f, 0.88f);
		AddData(dataList, "ope4", "アンネ_悲しみ", "Sprites/Actors/operator_sad", 0.35f, 0.55f, 0.88f);
		AddData(dataList, "ope5", "アンネ_照れ", "Sprites/Actors/operator_bashful", 0.35f, 0.55f, 0.88f);
		AddData(dataList, "ope6", "アンネ_ドヤ", "Sprites/Actors/operator_smug", 0.35f, 0.50f, 0.88f);
		AddData(dataList, "ope7", "アンネ_驚き", "Sprites/Actors/operator_surprised", 0.35f, 0.50f, 0.88f);
		// The other rows draw from the BgImage and Tips folders rather than one shared sprite set,
		// each with its own scale and pivot.
		AddData(dataList, "other1", "その他01", "Sprites/BgImage/jackroom", 0.42f, 0.34f, 0.56f);
		AddData(dataList, "other2", "その他02", "Sprites/Tips/AliceBomb", 0.18f, 0.50f, 0.48f);
		AddData(dataList, "other3", "その他03", "Sprites/Tips/20160613_emergencybottan", 0.70f, 0.50f, 0.48f);
		AddData(dataList, "other4", "その他04", "Sprites/Tips/Crystal", 0.35f, 0.50f, 0.48f);
		// All seven queen rows use scale 0.35 and pivot (0.515, 0.70); only the id, label and path
		// change.
		AddData(dataList, "queen1", "女王_通常", "Sprites/Actors/queen_normal", 0.35f, 0.515f, 0.70f);
		AddData(dataList, "queen2", "女王_喜び", "Sprites/Actors/queen_happy", 0.35f, 0.515f, 0.70f);
		AddData(dataList, "queen3", "女王_怒り", "Sprites/Actors/queen_anger", 0.35f, 0.515f, 0.70f);
		AddData(dataList, "queen4", "女王_悲しみ", "Sprites/Actors/queen_sad", 0.35f, 0.515f, 0.70f);
		AddData(dataList, "queen5", "女王_驚き", "Sprites/Actors/queen_surprised", 0.35f, 0.515f, 0.70f);
		AddData(dataList, "queen6", "女王_照れ", "Sprites/Actors/queen_bashful", 0.35f, 0.515f, 0.70f);
		AddData(dataList, "queen7", "女王_特殊", "Sprites/Actors/queen_special", 0.35f, 0.515f, 0.70f);
		// Rabbit rows likewise share scale 0.20 and pivot (0.53, 0.60) across all six expressions.
		AddData(dataList, "rabbit1", "白ウサギ_通常", "Sprites/Actors/rabbit_normal", 0.20f, 0.53f, 0.60f);
		AddData(dataList, "rabbit2", "白ウサギ_怒り", "Sprites/Actors/rabbit_anger", 0.20f, 0.53f, 0.60f);
		AddData(dataList, "rabbit3", "白ウサギ_悲しみ", "Sprites/Actors/rabbit_sad", 0.20f, 0.53f, 0.60f);
		AddData(dataList, "rabbit4", "白ウサギ_照れ", "Sprites/Actors/rabbit_bashful", 0.20f, 0.53f, 0.60f);
		AddData(dataList, "rabbit5", "白ウサギ_驚き", "Sprites/Actors/rabbit_surprised", 0.20f, 0.53f, 0.60f);
		AddData(dataList, "rabbit6", "白ウサギ_特殊", "Sprites/Actors/rabbit_special", 0.20f, 0.53f, 0.60f);
		// Reflector ids ref01–ref23 map one to one onto Reflector0001–Reflector0023, each with its
		// own scale and pivot.
		AddData(dataList, "ref01", "リフレクター001", "Sprites/Reflectors/Reflector0001", 0.40f, 0.50f, 0.52f);
		AddData(dataList, "ref02", "リフレクター002", "Sprites/Reflectors/Reflector0002", 0.50f, 0.50f, 0.52f);
		AddData(dataList, "ref03", "リフレクター003", "Sprites/Reflectors/Reflector0003", 0.40f, 0.50f, 0.52f);
		AddData(dataList, "ref04", "リフレクター004", "Sprites/Reflectors/Reflector0004", 0.45f, 0.50f, 0.50f);
		AddData(dataList, "ref05", "リフレクター005", "Sprites/Reflectors/Reflector0005", 0.50f, 0.50f, 0.50f);
		AddData(dataList, "ref06", "リフレクター006", "Sprites/Reflectors/Reflector0006", 0.50f, 0.52f, 0.50f);
		AddData(dataList, "ref07", "リフレクター007", "Sprites/Reflectors/Reflector0007", 0.45f, 0.50f, 0.45f);
		AddData(dataList, "ref08", "リフレクター008", "Sprites/Reflectors/Reflector0008", 0.50f, 0.50f, 0.50f);
		AddData(dataList, "ref09", "リフレクター009", "Sprites/Reflectors/Reflector0009", 0.50f, 0.50f, 0.50f);
		AddData(dataList, "ref10", "リフレクター010", "Sprites/Reflectors/Reflector0010", 0.35f, 0.50f, 0.45f);
		AddData(dataList, "ref11", "リフレクター011", "Sprites/Reflectors/Reflector0011", 0.45f, 0.50f, 0.40f);
		AddData(dataList, "ref12", "リフレクター012", "Sprites/Reflectors/Reflector0012", 0.45f, 0.50f, 0.50f);
		AddData(dataList, "ref13", "リフレクター013", "Sprites/Reflectors/Reflector0013", 0.45f, 0.50f, 0.52f);
		AddData(dataList, "ref14", "リフレクター014", "Sprites/Reflectors/Reflector0014", 0.45f, 0.50f, 0.52f);
		AddData(dataList, "ref15", "リフレクター015", "Sprites/Reflectors/Reflector0015", 0.45f, 0.40f, 0.52f);
		AddData(dataList, "ref16", "リフレクター016", "Sprites/Reflectors/Reflector0016", 0.40f, 0.45f, 0.52f);
		AddData(dataList, "ref17", "リフレクター017", "Sprites/Reflectors/Reflector0017", 0.38f, 0.50f, 0.52f);
		AddData(dataList, "ref18", "リフレクター018", "Sprites/Reflectors/Reflector0018", 0.50f, 0.50f, 0.52f);
		AddData(dataList, "ref19", "リフレクター019", "Sprites/Reflectors/Reflector0019", 0.45f, 0.50f, 0.52f);
		AddData(dataList, "ref20", "リフレクター020", "Sprites/Reflectors/Reflector0020", 0.40f, 0.50f, 0.45f);
		AddData(dataList, "ref21", "リフレクター021", "Sprites/Reflectors/Reflector0021", 0.45f, 0.50f, 0.50f);
		AddData(dataList, "ref22", "リフレクター022", "Sprites/Reflectors/Reflector0022", 0.50f, 0.50f, 0.52f);
		AddData(dataList, "ref23", "リフレクター023", "Sprites/Reflectors/Reflector0023", 0.40f, 0.50f, 0.50f);
		// tech rows share scale 0.35 and pivot (0.50, 0.88); tech6 is a second normal pose
		// pointing at mechanic_normal2.
		AddData(dataList, "tech1", "サラ_通常", "Sprites/Actors/mechanic_normal", 0.35f, 0.50f, 0.88f);
		AddData(dataList, "tech2", "サラ_喜び", "Sprites/Actors/mechanic_happy", 0.35f, 0.50f, 0.88f);
		AddData(dataList, "tech3", "サラ_怒り", "Sprites/Actors/mechanic_anger", 0.35f, 0.50f, 0.88f);
		AddData(dataList, "tech4", "サラ_悲しみ", "Sprites/Actors/mechanic_sad", 0.35f, 0.50f, 0.88f);
		AddData(dataList, "tech5", "サラ_照れ", "Sprites/Actors/mechanic_bashful", 0.35f, 0.50f, 0.88f);
		AddData(dataList, "tech6", "サラ_通常２", "Sprites/Actors/mechanic_normal2", 0.35f, 0.50f, 0.88f);
		AddData(dataList, "tech7", "サラ_驚き", "Sprites/Actors/mechanic_surprised", 0.35f, 0.50f, 0.88f);

		// Each call to GetDataList builds new MUserIcon instances, so callers get a fresh list
		// every time.
		return dataList;
	}

	/// <summary>
	/// ユーザーアイコンデータを追加
	/// </summary>
	/// <param name="list"></param>
	/// <param name="iconId"> アイコンid(サーバー上の値) </param>
	private static void AddData(List<MUserIcon> list, string iconId, string label, string resourcePath, float scale, float pivotX, float pivotY)
	{
		// Each call creates its own MUserIcon, so changing one returned entry does not change
		// another.
		MUserIcon data = new MUserIcon();
		data.iconId = iconId;
		data.label = label;
		data.resourcePath = resourcePath;
		data.scale = scale;
		// The two floats become the pivot's x and y in that order, e.g. ope4 gives (0.55, 0.88).
		data.pivot = new Vector2(pivotX, pivotY);
		list.Add(data);
	}
}
