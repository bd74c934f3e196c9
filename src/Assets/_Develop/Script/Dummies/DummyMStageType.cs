/*
 * Builds two stage-type rows, SPACE and SHIP, each keyed by the enum cast to int, with a display
 * name and empty BGM and background image names.
 */
using System.Collections.Generic;

/// <summary>
/// ステージ種類データを作るクラス
/// </summary>
public class DummyMStageType
{
	/// <summary>
	/// ステージ種類データを作成
	/// </summary>
	/// <returns>ステージ種類データ</returns>
	public static List<MStageType> GetDataList ()
	{
		List<MStageType> list = new List<MStageType>();

		// One variable is reused, but a new instance is created before each row, so the two list
		// entries are separate objects.
		MStageType data;
		data = new MStageType();
		data.stageTypeId = (int)StageType.SPACE;
		data.stageName = "虚空";
		data.bgmName = string.Empty;
		data.bgImageName = string.Empty;
		list.Add(data);

		data = new MStageType();
		data.stageTypeId = (int)StageType.SHIP;
		data.stageName = "船内";
		data.bgmName = string.Empty;
		data.bgImageName = string.Empty;
		list.Add(data);

		return list;
	}
}
