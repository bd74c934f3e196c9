using System.Collections.Generic;
using UnityEngine;
using BombsParty.SaveData;

/// <summary>
/// 戦闘デッキ
/// </summary>
public class BattleDeck
{
	/// <summary>
	/// デッキ効果がない場合のデフォルトの選択範囲
	/// </summary>
	const int DEFAULT_GUIDE_RANGE = 4;		// checked designer

	/// <summary>
	/// デッキ効果がない場合のデフォルト回復率.
	/// </summary>
	const float DEFAULT_ENERGY_REPOP = 0.5f;

	/// <summary>
	/// デッキにセットされたリフレクター
	/// </summary>
	private List<PReflector> _fullList;
	
	/// <summary>
	/// デッキに残存しているリフレクター
	/// </summary>
	private List<PReflector> _restList;

	/// <summary>
	/// エネルギー回復率
	/// </summary>
	private float _energyRepopRate;

	/// <summary>
	/// アイテム出現ボーナス追加値
	/// </summary>
	private	float _itemRateBonus;

	/// <summary>
	/// ボーナススコア率
	/// </summary>
	private	float _bonusScoreRate;
	
	/// <summary>
	/// 爆弾設置可能範囲ガイドの数
	/// </summary>
	private	int _guideRange;

	/// <summary>
	/// 収集回復率取得
	/// </summary>
	public float energyRepopRate { get { return _energyRepopRate; } }

	/// <summary>
	/// アイテム出現ボーナス追加値取得
	/// </summary>
	public float itemRateBonus   { get { return _itemRateBonus; } }

	/// <summary>
	/// 爆弾設置可能範囲ガイドの数取得
	/// </summary>
	public int guideRange {
		get {
			return _guideRange;
		}
	}

	/// <summary>
	/// ボーナススコア率取得
	/// </summary>
	public float bonusScoreRate { get { return _bonusScoreRate; } }

	//------------------------------------------
	// メソッド
	//------------------------------------------

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BattleDeck()
	{
		///-----------------------------------------------
		// 各種データ参照
		///-----------------------------------------------
		_fullList = MgrReflector.GetDeckList();		// リフレクターデータ
		// A separate copy, so that Draw can remove reflectors without touching _fullList. Charge
		// looks up reflectors in _fullList and adds them back here.
		_restList = new List<PReflector>(_fullList);

		// ガイド範囲の初期化
		_guideRange = DEFAULT_GUIDE_RANGE;
		_energyRepopRate = DEFAULT_ENERGY_REPOP;		// デフォルト回復率
		_bonusScoreRate = 0; // ボーナススコア率の初期化
		_itemRateBonus = 0.0f; // アイテム出現の追加値

		///-----------------------------------------------
		// デッキ効果が有効な場合にはデフォルトの値から増減
		///-----------------------------------------------
		foreach (PReflector reflector in _fullList)
		{
			BlockEffect effect = reflector.blockEffect;
			// A reflector without a block effect leaves every deck value at its default.
			if (effect == null)
				continue;
			
			BlockEffectType type = effect.type;

			// ガイドの範囲が拡張
			if (type == BlockEffectType.DECK_ADD_GUIDE)
			{
				// Each matching reflector adds its value, so two reflectors of value 1 turn the
				// default 4 into 6.
				_guideRange += effect.value;
			}

			// ガイドの範囲が縮小
			if (type == BlockEffectType.DRAW_CARD)
			{
				_guideRange -= effect.value;
			}

			// アイテム出現率参照
			if (type == BlockEffectType.DECK_ADD_ITEM_RATE)
			{
				// Effect values are percentages. A value of 5 adds 0.05.
				_itemRateBonus += 0.01f * effect.value;
			}

			// 収集回復率参照
			if (type == BlockEffectType.DECK_ADD_ENERGY)
			{
				// Added to the default rate. A value of 10 turns 0.5 into 0.6.
				_energyRepopRate += 0.01f * effect.value;
			}

			// ボーナススコア率参照
			if (type == BlockEffectType.DECK_ADD_SCORE)
			{
				_bonusScoreRate += 0.01f * effect.value;
			}
		}

		// リフレクターが装着されていない場合は追加のガイドを追加する
		if (_fullList.Count == 0)
		{
			// With an empty deck the range becomes twice the default, 4 + 4 = 8.
			_guideRange += DEFAULT_GUIDE_RANGE;
		}
	}

	/// <summary>
	/// カードを一枚引く
	/// </summary>
	public PReflector Draw()
	{
		// 残存するリフレクターからランダムに一つ取り出す
		return RandomUtils.RandomRemove(_restList);
	}

	/// <summary>
	/// 指定されたリフレクターを山札に戻す
	/// </summary>
	/// <param name="reflectorId">リフレクターID</param>
	public bool Charge(int reflectorId)
	{
		// Only reflectors that belong to the deck can be returned. The first matching id is added
		// without checking _restList, so charging the same id twice adds it twice.
		foreach (PReflector reflector in _fullList)
		{
			// 指定されたリフレクターの発見方法
			if (reflector.reflectorId == reflectorId)
			{
				_restList.Add(reflector);
				return true;
			}
		}
		return false; // デッキから見つからない
	}
}
