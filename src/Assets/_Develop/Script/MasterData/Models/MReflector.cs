using UnityEngine;

/// <summary>
/// リフレクターマスタデータ
/// </summary>
public class MReflector
{
	/// <summary>
	/// リフレクターID
	/// </summary>
	public int reflectorId;

	/// <summary>
	/// レア度
	/// </summary>
	public ReflectorRarity rarity;

	/// <summary>
	/// 名前
	/// </summary>
	public string name;

	/// <summary>
	/// 解説
	/// </summary>
	public string explanation;

	/// <summary>
	/// レベル別ステータス
	/// </summary>
	public LevelInfo[] levelInfos;

	/// <summary>
	/// 最大レベル
	/// </summary>
	public int MaxLevel { get{ return levelInfos.Length; } }


	/// <summary>
	/// レベル指定で、耐久回数を取得
	/// </summary>
	/// <param name="level"></param>
	/// <returns></returns>
	public int GetDurability(int level)
	{
		// Levels are 1-based, so level 1 reads levelInfos[0]. A level of 0 or above MaxLevel
		// returns 0 instead of throwing.
		if (level < 1 || MaxLevel < level)
		{
			return 0;
		}
		int index = level - 1;
		return levelInfos[index].durability;
	}

	/// <summary>
	/// レベル指定で加算ダメージ量を取得
	/// </summary>
	/// <param name="level"></param>
	/// <returns></returns>
	public int GetDamageBonus(int level)
	{
		// Uses the same 1-based range as GetDurability. An out-of-range level gives no bonus.
		if (level < 1 || MaxLevel < level)
		{
			return 0;
		}
		int index = level - 1;
		return levelInfos[index].damageBonus;
	}

	/// <summary>
	/// レベル指定で、効果を取得
	/// </summary>
	/// <param name="level"></param>
	/// <returns></returns>
	public BlockEffect GetBlockEffect(int level)
	{
		// Out-of-range levels return null, so callers must handle a null effect.
		if (level < 1 || MaxLevel < level)
		{
			return null;
		}
		int index = level - 1;
		return levelInfos[index].blockEffect;
	}

	/// <summary>
	/// レアリティの名前を取得
	/// </summary>
	/// <returns></returns>
	public string rarityName { get { return GetRarityName(); } }

	/// <summary>
	/// レアリティの名前を取得
	/// </summary>
	/// <returns></returns>
	public string GetRarityName()
	{
		switch (rarity)
		{
			case ReflectorRarity.N: return "N";
			case ReflectorRarity.R: return "R";
			case ReflectorRarity.SR: return "SR";
			case ReflectorRarity.WR: return "WR";
			// Rarities not listed here yield an empty string rather than failing.
			default: return string.Empty;
		}
	}

	/// <summary>
	/// レベル指定で、エフェクトアイコンを取得
	/// </summary>
	/// <returns></returns>
	public Sprite GetEffectIconSprite(int level)
	{
		BlockEffect blockEffect = GetBlockEffect(level);
		// A missing effect is passed as NONE with value 0, so the icon lookup always gets a
		// defined pair.
		BlockEffectType type = blockEffect == null ? BlockEffectType.NONE : blockEffect.type;
		int value = blockEffect == null ? 0 : blockEffect.value;
		return SpriteLoadFunc.GetReflectorEffIcon(type, value);
	}

	/// <summary>
	/// 配置によってエフェクトが変化するフィールドエフェクトリフレクター
	/// </summary>
	/// <returns></returns>
	public bool IsChangeOnField()
	{
		// Only the one reflector with exactly this id counts. No flag or range is checked.
		return reflectorId == DummyMReflector.ID_OF_CHANGE_ON_FIELD;
	}

	/// <summary>
	/// レベル指定の個別パラメータ
	/// </summary>
	public struct LevelInfo
	{
		/// <summary>
		/// 耐久回数
		/// </summary>
		public int durability;

		/// <summary>
		/// 加算ダメージ量
		/// </summary>
		public int damageBonus;

		/// <summary>
		/// 効果
		/// </summary>
		public BlockEffect blockEffect;
	}
}
