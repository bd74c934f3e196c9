/*
 * Lists the save file names; DeleteFile puts the server id and an underscore in front of each.
 */
namespace BombsParty.SaveData
{
	/// <summary>
	/// セーブデータのファイル (名前がそのままファイル名になる)
	/// </summary>
	public enum SaveDataFiles
	{
		PUserData,
		PRelector,
		PTreasureBox,
		PUserValue,
		PUserText,
		PPersonalItem,
		PStageData,
		PDailyData,
		HStageResult,
		HItemChange,
	}
}
