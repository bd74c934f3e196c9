using UnityEngine;

/// <summary>
/// 戦闘のスコア
/// </summary>
public class BattleScore {
	///--------------------------
	// 各スコア用倍率
	///--------------------------
	/// <summary>
	/// 敗者スコア倍率
	/// </summary>
	public const int DEFEAT_SCORE_COEFFICIENT = 20;
	/// <summary>
	/// コンボ数スコア倍率
	/// </summary>
	public const int MAX_COMBO_SCORE_COEFFICIENT = 200;
	/// <summary>
	/// 攻撃力スコア倍率
	/// </summary>
	public const int DAMAGE_SCORE_COEFFICIENT = 10;
	/// <summary>
	/// 残爆弾数スコア倍率
	/// </summary>
	public const int REST_BOMBS_SCORE_COEFFICIENT = 2000;

	/// <summary>
	/// 敵を倒したスコア
	/// </summary>
	public int defeatDurability;
	/// <summary>
	/// コンボ数
	/// </summary>
	public int maxComboNum;
	/// <summary>
	/// 爆弾の攻撃力
	/// </summary>
	public int damageValue;
	/// <summary>
	/// 残り爆弾数
	/// </summary>
	public int restBombs;
	/// <summary>
	/// オブジェスコア
	/// </summary>
	public int objectScore;
	/// <summary>
	/// ボーナススコア率
	/// </summary>
	public float bonusScoreRate;
	/// <summary>
	/// ボーナススコア
	/// </summary>
	public int bonusScore;

	/// <summary>
	/// 敵を倒したスコア
	/// </summary>
	public int defeatScore { get { return defeatDurability * DEFEAT_SCORE_COEFFICIENT; } }

	/// <summary>
	/// 最大コンボスコア
	/// </summary>
	public int maxComboScore { get { return maxComboNum * MAX_COMBO_SCORE_COEFFICIENT; } }

	/// <summary>
	/// 攻撃力スコア
	/// </summary>
	public int damageScore { get { return damageValue * DAMAGE_SCORE_COEFFICIENT; } }

	/// <summary>
	/// 残り爆弾数スコア
	/// </summary>
	public int bombsScore { get { return restBombs * REST_BOMBS_SCORE_COEFFICIENT; } }

	/// <summary>
	/// 合計スコア
	/// </summary>
	public int totalScore { get {
		// The per-category scores hold base values only. bonusScore carries the bonus added across
		// all categories, so it is summed separately.
		return defeatScore + maxComboScore + damageScore + objectScore + bombsScore + bonusScore;
	}}

	/// <summary>
	/// ボーナススコアを加算して、結果を返却
	/// </summary>
	/// <param name="score">対象スコア</param>
	/// <returns>ボーナススコア加算後</returns>
	private int AddBonusScore(int score)
	{
		// ボーナススコアを加算して、結果を返却
		int value = (int)(score * bonusScoreRate);
		// The bonus is truncated toward zero. At rate 0.05, a score of 30 gives 1.5, which becomes
		// 1. A score of 10 gives 0.5, which becomes 0, and no bonus is recorded. Zero or negative
		// deltas come back unchanged.
		if(value <= 0)
		{
			return score;
		}

		bonusScore += value;
		return score + value;
	}

	/// <summary>
	/// ダメージ値加算
	/// </summary>
	/// <param name="damage">ダメージ</param>
	/// <returns>増加スコア</returns>
	public int AddDamage(int damage)
	{
		// Returns the score gained by this call plus its bonus, not the running total. For
		// example, damage 3 returns 30 before bonus.
		int prevScore = this.damageScore;
		damageValue += damage;
		int nextScore = this.damageScore;
		
		return AddBonusScore(nextScore - prevScore);
	}

	/// <summary>
	/// 破壊した耐久度加算
	/// </summary>
	/// <param name="durability">破壊した敵の耐久度</param>
	/// <returns>出現スコア</returns>
	public int AddDefeatDurability(int durability)
	{
		int prevScore = this.defeatScore;
		defeatDurability += durability;
		int nextScore = this.defeatScore;
		
		return AddBonusScore(nextScore - prevScore);
	}

	/// <summary>
	/// 最大コンボ数更新
	/// </summary>
	/// <param name="comboNum">一連の爆発で消去されたブロック数</param>
	/// <returns>出現スコア</returns>
	public int UpdateMaxCombo(int comboNum)
	{
		int prevScore = this.maxComboScore;
		// The maximum only grows. A smaller combo gives a delta of 0, so the call returns 0.
		maxComboNum = Mathf.Max(maxComboNum, comboNum);
		int nextScore = this.maxComboScore;
		
		return AddBonusScore(nextScore - prevScore);
	}

	/// <summary>
	/// 残り爆弾数加算
	/// </summary>
	/// <param name="value">爆弾数</param>
	/// <returns>出現スコア</returns>
	public int AddRestBombs(int value)
	{
		int prevScore = this.bombsScore;
		// Each bomb is worth 2000 before bonus. A negative value lowers the score and earns no
		// bonus.
		restBombs += value;
		int nextScore = this.bombsScore;
		
		return AddBonusScore(nextScore - prevScore);
	}
	

	/// <summary>
	/// 獲得オブジェスコア加算
	/// </summary>
	/// <param name="score">スコア</param>
	/// <returns>出現スコア</returns>
	public int AddObjectScore(int score)
	{
		int prevScore = this.objectScore;
		objectScore += score;
		int nextScore = this.objectScore;
		
		return AddBonusScore(nextScore - prevScore);
	}
}
