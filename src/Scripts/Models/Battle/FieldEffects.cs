/*
 * Spawns short-lived floating text labels above the field for scores, damage, bonuses and energy.
 * Every public entry formats its number and hands it to one helper. The helper parents a text
 * object here and queues a rise followed by removal, leaving the rest to the animation controller.
 */
using UnityEngine;

/// <summary>
/// フィールド上に浮かぶ数値の演出 (スコア・ダメージ・ボーナス)
/// </summary>
public class FieldEffects : MonoBehaviour
{
	private const float EFFECT_TIME = 0.8f;
	private const float EFFECT_RISE = 0.5f;

	/// <summary>
	/// スコア獲得
	/// </summary>
	public void AddScoreEffect(BlockBase block, int score)
	{
		AddScoreEffect(block.transform.position, score);
	}

	/// <summary>
	/// スコア獲得
	/// </summary>
	public void AddScoreEffect(Vector3 position, int score)
	{
		// Zero or negative scores show nothing.
		if (score <= 0)
		{
			return;
		}
		AddNumberEffect(position, string.Format("+{0}", score));
	}

	/// <summary>
	/// 敵へのダメージ
	/// </summary>
	public void AddEnemyDamageEffect(EnemyBlock block, int damage)
	{
		AddNumberEffect(block.transform.position, string.Format("{0}", damage));
	}

	/// <summary>
	/// リフレクター反射の与ダメージボーナス
	/// </summary>
	public void AddDamageBonusEffect(CardBlock block, int bonus)
	{
		AddNumberEffect(block.transform.position, string.Format("+{0}%", bonus));
	}

	/// <summary>
	/// エネルギーボーナス
	/// </summary>
	public void AddBonusEnergyEffect(Vector3 position, int bonus)
	{
		AddNumberEffect(position, string.Format("+{0}", bonus));
	}

	// 数値を浮かび上がらせて消す
	private void AddNumberEffect(Vector3 position, string text)
	{
		GameObject obj = new GameObject("NumberEffect");
		obj.transform.SetParent(transform);
		obj.transform.position = position;
		obj.AddComponent<TextMesh>().text = text;
		// Rises 0.5 units over 0.8 s; MoveTo uses world position here because the new object has a
		// plain Transform.
		MoveTo.Animate(obj, EFFECT_TIME, position + Vector3.up * EFFECT_RISE);
		// Queued after the rise on the same controller, so the zero delay removes the object as
		// soon as the rise ends.
		RemoveSelf.Animate(obj, 0f);
	}
}
