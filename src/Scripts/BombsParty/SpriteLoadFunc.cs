/*
 * Loads sprites from Resources and caches each result by path in one dictionary, so later requests
 * for that path return the cached sprite. Path helpers build names from master IDs padded to four
 * digits or from enum names, and the sprite getters pass those paths to GetPooledSprite. LoadAsync
 * fills the cache ahead of time so later lookups need no synchronous load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スプライトの読み込み (読み込んだものはパスごとに保持して使い回す)
/// </summary>
public static class SpriteLoadFunc
{
	private static Dictionary<string, Sprite> _pool = new Dictionary<string, Sprite>();

	//----- 読み込み -----//

	/// <summary>
	/// 読み込み済みか
	/// </summary>
	public static bool IsLoaded(string path)
	{
		// True even when the cached value is null from a failed load.
		return _pool.ContainsKey(path);
	}

	/// <summary>
	/// 非同期で読み込む (yield return で読み込み完了まで待てる)
	/// </summary>
	public static IEnumerator LoadAsync(string path)
	{
		// A path already cached, even as null, is not loaded again.
		if (string.IsNullOrEmpty(path) || IsLoaded(path))
		{
			yield break;
		}
		ResourceRequest request = Resources.LoadAsync<Sprite>(path);
		yield return request;
		// A missing or non-sprite asset is stored as null, so it counts as loaded from then on.
		_pool[path] = request.asset as Sprite;
	}

	/// <summary>
	/// 保持しているスプライトを取得 (無ければ読み込む)
	/// </summary>
	public static Sprite GetPooledSprite(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}
		Sprite sprite;
		if (!_pool.TryGetValue(path, out sprite))
		{
			sprite = Resources.Load<Sprite>(path);
			// Null is cached too, so a missing sprite is not searched for again.
			_pool[path] = sprite;
		}
		return sprite;
	}

	//----- パス -----//

	public static string GetPersonalItemThumbnailPath(MPersonalItem mItem)
	{
		// IDs are padded to four digits: itemId 12 gives Sprites/PersonalItem/PersonalItem0012.
		return string.Format("Sprites/PersonalItem/PersonalItem{0:0000}", mItem.itemId);
	}

	public static string GetReflectorThumbnailPath(MReflector mData)
	{
		return string.Format("Sprites/Reflectors/Reflector{0:0000}", mData.reflectorId);
	}

	public static string GetReflectorThumbnailLargePath(MReflector mData)
	{
		return string.Format("Sprites/ReflectorsLarge/Reflector{0:0000}", mData.reflectorId);
	}

	public static string GetTreasureBoxThumbnailPath(MTreasureBox mBox)
	{
		return string.Format("Sprites/TreasureBox/TreasureBox{0:0000}", mBox.imageId);
	}

	//----- スプライト -----//

	public static Sprite GetReflectorThumbnail(MReflector mData)
	{
		return GetPooledSprite(GetReflectorThumbnailPath(mData));
	}

	/// <summary>
	/// フィールドに置いた後に変化するリフレクターの、変化後の画像
	/// </summary>
	public static Sprite GetReflectorThumbnailForField(MReflector mData)
	{
		return GetPooledSprite(GetReflectorThumbnailPath(mData) + "_Field");
	}

	/// <summary>
	/// レアリティごとのカード枠 (N は枠なし)
	/// </summary>
	public static Sprite GetReflectorFrame(MReflector mData)
	{
		switch (mData.rarity)
		{
			// The rarity's enum name forms the file name, so SR loads CardFrame_SR; any other
			// rarity gets no frame.
			case ReflectorRarity.R:
			case ReflectorRarity.SR:
			case ReflectorRarity.WR:
				return GetPooledSprite("Sprites/UIParts/Battle/CardFrame_" + mData.rarity);
		}
		return null;
	}

	public static Sprite GetReflectorRarityIcon(MReflector mData)
	{
		return GetPooledSprite("Sprites/UIParts/Rarity/Rarity_" + mData.rarity);
	}

	/// <summary>
	/// リフレクター効果のアイコン (効果なしは null)
	/// </summary>
	public static Sprite GetReflectorEffIcon(BlockEffectType type, int value)
	{
		if (type == BlockEffectType.NONE)
		{
			return null;
		}
		// Type name, underscore, then value, so value 3 gives a name ending in _3.
		return GetPooledSprite(string.Format("Sprites/UIParts/EffectIcon/{0}_{1}", type, value));
	}

	public static Sprite GetEnemySprite(EnemyData data)
	{
		return GetPooledSprite("Sprites/Enemies/" + data.imageName);
	}

	public static Sprite GetTreasureBoxThumbnailForOpen(MTreasureBox mBox)
	{
		return GetPooledSprite(GetTreasureBoxThumbnailPath(mBox) + "_Open");
	}

	/// <summary>
	/// 通貨アイコン (現金はアイコンなし)
	/// </summary>
	public static Sprite GetCurrencyIcon(GameCurrency currency)
	{
		switch (currency)
		{
			case GameCurrency.VC_STONE:
				return GetPooledSprite("Sprites/Extra/IconStone");
			case GameCurrency.VC_COIN:
				return GetPooledSprite("Sprites/Extra/IconCoin");
		}
		// REAL_MONEY and any other value have no icon.
		return null;
	}

	public static Sprite GetDialogButton(DialogSetting.ButtonColor color)
	{
		switch (color)
		{
			case DialogSetting.ButtonColor.BLUE:
				return GetPooledSprite("Sprites/Dialog/ButtonBlue");
			case DialogSetting.ButtonColor.GREEN:
				return GetPooledSprite("Sprites/Dialog/ButtonGreen");
			case DialogSetting.ButtonColor.RED:
				return GetPooledSprite("Sprites/Dialog/ButtonRed");
		}
		// Any color other than the three above falls back to gray.
		return GetPooledSprite("Sprites/Dialog/ButtonGray");
	}

	public static Sprite GetShopRarityFrameTop(ReflectorRarity rarity)
	{
		return GetPooledSprite("Sprites/Shop/FrameTop_" + rarity);
	}

	public static Sprite GetShopRarityFrameBottom(ReflectorRarity rarity)
	{
		return GetPooledSprite("Sprites/Shop/FrameBottom_" + rarity);
	}
}
