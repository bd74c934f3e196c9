/// <summary>
/// 報酬の種類 (RewardData.id はそれぞれのマスターのID)
/// </summary>
public enum RewardType
{
	PERSONAL_ITEM = 1,	// MPersonalItem
	TREASURE_BOX = 2,	// MTreasureBox
	REFLECTOR = 3,		// MReflector
}
