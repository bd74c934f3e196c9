/*
 * Holds the rewards given as a login bonus.
 */
using System.Collections.Generic;

/// <summary>
/// ログインボーナス
/// </summary>
public class DailyLoginBonus
{
	public List<RewardData> rewardList = new List<RewardData>();
}
