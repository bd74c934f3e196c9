/*
 * Runs one reflector card in the battle hand. Init fills in its durability, damage bonus and
 * images from a PReflector, and TouchScript gestures on the same object let the player drag the
 * card onto the field. A drag creates a CardBlock icon that follows the pointer and snaps to grid
 * cells; on release the card is either sent back or turned into a CardBlock field object.
 * _placedNum counts placements against _placeEnableNum, which stays 1 unless the reflector has a
 * CARD_DUPLICATE effect. The invalid overlay shows once every placement is used, and
 * ResetStatePlaced gives one placement back.
 */
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;
using BombsParty.SaveData;

/// <summary>
/// カード
/// </summary>
public class Card : MonoBehaviour
{
	[SerializeField]
	private GameObject		_invalidEffect;
	[SerializeField]
	private NumberObjectImage _durability;
	[SerializeField]
	private Image			_cardImage;
	[SerializeField]
	private Image			_frameImage;
	[SerializeField]
	private Image			_effectIconImage;
	[SerializeField]
	private Text			_damageText;

	private PReflector		_reflectorInfo;
	private Field			_field;
	private BlockEffect		_blockEffect;

	private GameObject		_dragIcon;
	private Vector3			_dragPosition;

	/// <summary>
	/// Placements made so far and placements allowed; the card is spent once the first reaches the
	/// second.
	/// </summary>
	private int				_placedNum;
	private int				_placeEnableNum = 1;

	/// <summary>
	/// リフレクター情報
	/// </summary>
	public PReflector reflectorInfo
	{
		get { return _reflectorInfo; }
	}

	/// <summary>
	/// カード画像取得
	/// </summary>
	public Sprite cardIconSprite
	{
		get { return _cardImage.sprite; }
	}

	/// <summary>
	/// エフェクトアイコン画像取得
	/// </summary>
	public Sprite effectIconSprite
	{
		get { return _effectIconImage.sprite; }
	}

	/// <summary>
	/// 同名配置カード判定
	/// </summary>
	public bool IsTypeCardDuplicate()
	{
		return (_blockEffect != null && _blockEffect.type == BlockEffectType.CARD_DUPLICATE);
	}

	//------------------------------------------
	// コールバック
	//------------------------------------------
	void Awake()
	{
		// Needs an object tagged Field that carries a Field component to exist when the card
		// wakes.
		_field = GameObject.FindGameObjectWithTag(TagName.Field.ToString()).GetComponent<Field>();
	}

	// 起動時
	void Start()
	{
		// All six handlers rely on the matching TouchScript gesture components being on this same
		// object.
		GetComponent<LongPressGesture>().LongPressed += OnLongPressed;
		GetComponent<PressGesture>().Pressed += OnPressed;
		GetComponent<ReleaseGesture>().Released += OnReleased;

		GetComponent<TransformGesture>().TransformStarted += OnTransformStarted;
		GetComponent<TransformGesture>().Transformed += OnTransformed;
		GetComponent<TransformGesture>().TransformCompleted += OnTransformCompleted;

		_invalidEffect.SetActive(false);
	}

	//------------------------------------------
	// イベントリスナー
	//------------------------------------------
	/// <summary>
	/// タップリリース
	/// </summary>
	private void OnReleased(object sender, System.EventArgs e)
	{
		// Release clears the press highlight unless the card is spent, in which case the overlay
		// stays on.
		_invalidEffect.SetActive(isAllPlaced());
	}

	/// <summary>
	/// プレス判定
	/// </summary>
	private void OnPressed (object sender, System.EventArgs e)
	{
		if (_field.IsPlaying() || _field.IsEnableSetReflector() == false)
			return;
		
		// The invalid overlay also serves as press feedback while the card can still be set.
		_invalidEffect.SetActive(true);
	}

	/// <summary>
	/// 長押し判定
	/// </summary>
	private void OnLongPressed(object sender, System.EventArgs e)
	{
		if (_field.IsPlaying() || _field.IsEnableSetReflector() == false)
			return;

		// 情報ウィンドウ
		ReflectorInfoWindow.DisplayWindow(reflectorInfo);
	}

	/// <summary>
	/// 位置判定
	/// </summary>
	private Vector3 GetWorldPosition(Vector2 screenPosition)
	{
		return _field.setting.GetWorldPosition(screenPosition);
	}

	/// <summary>
	/// ドラッグ開始
	/// </summary>
	private void OnTransformStarted(object sender, System.EventArgs e)
	{
		if (_field.IsPlaying() || _field.IsEnableSetReflector() == false)
			return;

		// A spent card starts no drag, so OnTransformed and OnTransformCompleted find _dragIcon
		// null and do nothing.
		if (isAllPlaced())
			return;

		// ビュー座標系で管理しているドラッグアイコンをワールド座標系に変換して管理する
		var gesture = sender as TransformGesture;
		// The screen position is shifted by CardBlock.DRAG_ICON_DIFF before conversion, so the
		// icon sits offset from the pointer.
		var sp = gesture.ScreenPosition + CardBlock.DRAG_ICON_DIFF;
		_dragPosition = GetWorldPosition(sp);

		// ドラッグアイコンの生成
		GameObject prefab = BattlePrefabCache.Get(BattlePrefab.CARD_BLOCK);
		_dragIcon = Instantiate(prefab, _dragPosition, Quaternion.identity);
		_dragIcon.transform.localScale *= _field.setting.GetObjectScale();
		_dragIcon.transform.localRotation = BattleSetting.OBJECT_QUATERNION_3D;

		// ドラッグアイコンにカードを設定
		var cardBlock = _dragIcon.GetComponent<CardBlock>();
		// true marks this CardBlock as the drag icon; the block placed on the field passes false.
		cardBlock.SetCardData(this, true);
		cardBlock.Initialize(_field);
	}

	/// <summary>
	/// ドラッグ中
	/// </summary>
	private void OnTransformed(object sender, System.EventArgs e)
	{
		if (_dragIcon != null)
		{
			// ビュー座標系で管理しているドラッグアイコンをワールド座標系に変換して管理する
			var gesture = sender as TransformGesture;
			var sp = gesture.ScreenPosition + CardBlock.DRAG_ICON_DIFF;
			_dragPosition = GetWorldPosition(sp);
			
			FieldPoint pos = _field.setting.GetNearFieldPoint((Vector2)_dragPosition);
			// Outside the grid the icon follows the pointer freely; inside the grid it snaps to
			// the nearest cell and plays the slide sound only when that cell changes.
			if (_field.setting.IsOutOfField(pos.x, pos.y))
			{
				// 桝目範囲外ではグリッドにそのまま配置
				_dragIcon.transform.position = _dragPosition;
			}
			else
			{
				// 桝目内ではグリッドに沿って配置
				Vector3 targetPos = _field.setting.GetGridPosition(pos.x, pos.y);
				
				// 移動したら駒を移動したSE
				if (_dragIcon.transform.position != targetPos)
				{
					SeDefine.REFLECTOR_SLIDE.Play();
				}
				
				_dragIcon.transform.position = targetPos;
			}
		}
	}

	/// <summary>
	/// ドラッグ完了
	/// </summary>
	private void OnTransformCompleted(object sender, System.EventArgs e)
	{
		if (_dragIcon != null)
		{
			GameObject icon = _dragIcon;
			// _dragIcon is cleared at once, so any later transform event for this gesture is
			// ignored.
			_dragIcon = null;

			///----------------------------------------------
			// 桝目から外れている or 配置不可能な桝目の場合はキャンセル
			///----------------------------------------------
			FieldPoint pos = _field.setting.GetNearFieldPoint((Vector2)_dragPosition);
			// Cancels when the release point is off the grid or the field rejects the cell: the
			// icon slides back to the card's position at depth 0 over 0.1 s, then destroys itself,
			// and no guide redraw follows.
			if (_field.setting.IsOutOfField(pos.x, pos.y) || !_field.IsCardEnablePoint(pos))
			{
				Vector3 canceledPosition = TransformCalc.CalcTargetDepthPosition(
													gameObject.transform.position, 0.0f);

				// ドラッグアイコンを移動させる
				MoveTo.Animate(icon, 0.1f, canceledPosition);
				CallFunc.Animate(icon, () => Destroy(icon));

				// リフレクター配置キャンセルSE
				SeDefine.REFLECTOR_CANCEL.Play();
				return;
			}

			///----------------------------------------------
			// カード配置
			///----------------------------------------------
			// ドラッグ用に作ったドラッグアイコンは不要になるので、先に削除してしまう
			Destroy(icon);

			// 配置するブロックの生成 (1マスのみの衝突なので、生成するときは回転しない)
			GameObject obj = _field.CreateAddFieldObject(BattlePrefab.CARD_BLOCK, pos.x, pos.y);

			// 生成に失敗している可能性はあるので、生成が成功しているかは確認する
			if (obj)
			{
				// 配置されると、カードが一枚徐々に減っていく演出
				CardBlock cardBlock = obj.GetComponent<CardBlock>();
				// If creation fails, the placement count stays unchanged, but the guide lines
				// below are still redrawn.
				cardBlock.SetCardData(this, false);
				cardBlock.Initialize(_field);

				// カード配置完了
				_placedNum++;

				// 全て配置し終わった
				if (isAllPlaced())
				{
					_invalidEffect.SetActive(true);
				}

				// エフェクトアイコン表示更新
				UpdateEffectIcon();

				// リフレクター配置完了SE
				SeDefine.REFLECTOR_SET.Play();
			}

			// フィールド上のガイドラインを描き直す
			_field.RewriteGuideLines(true);
		}
	}

	//------------------------------------------
	// メソッド
	//------------------------------------------
	public void Init(BombsParty.SaveData.PReflector rinfo)
	{
		_reflectorInfo = rinfo;
		_durability.value = _reflectorInfo.durability;
		// Shows the damage bonus as a percentage, so 20 becomes +20%.
		_damageText.text = "+" + _reflectorInfo.damageBonus + "%";

		// サムネイル画像読み込み
		Sprite cardImage = SpriteLoadFunc.GetReflectorThumbnail(_reflectorInfo.mData);
		if (cardImage)
		{
			_cardImage.sprite = cardImage;
		}

		// カード画像読み込み
		Sprite frameImage = SpriteLoadFunc.GetReflectorFrame(_reflectorInfo.mData);
		_frameImage.sprite = frameImage;
		// The frame is hidden when the reflector has no frame sprite.
		_frameImage.gameObject.SetActive(frameImage != null);

		_blockEffect = _reflectorInfo.blockEffect;
		if (IsTypeCardDuplicate())
		{
			// The effect value is the number of times this card may be placed, so a value of 3
			// lets it go on three cells.
			_placeEnableNum = _blockEffect.value;
		}
		
		// エフェクトアイコン表示更新
		UpdateEffectIcon();
	}

	/// <summary>
	/// エフェクトアイコン表示更新
	/// </summary>
	public void UpdateEffectIcon()
	{
		Sprite effectImage = null;
		if (IsTypeCardDuplicate())
		{
			// A duplicate card's icon shows the placements left, so 3 allowed with 1 placed gives
			// 2; other effects show their own value, and a card with no effect gets no icon.
			int remain = _placeEnableNum - _placedNum;
			effectImage = SpriteLoadFunc.GetReflectorEffIcon(_blockEffect.type, remain);
		}
		else if (_blockEffect != null)
		{
			effectImage = SpriteLoadFunc.GetReflectorEffIcon(_blockEffect.type, _blockEffect.value);
		}

		_effectIconImage.sprite = effectImage;
		_effectIconImage.gameObject.SetActive(effectImage != null);
	}

	/// <summary>
	/// 耐久値取得
	/// </summary>
	public int durabilityValue
	{
		get { return _durability.value; }
	}

	/// <summary>
	/// 全て置かれているか
	/// </summary>
	public bool isAllPlaced()
	{
		return _placedNum >= _placeEnableNum;
	}

	/// <summary>
	/// 配置状態をリセットする
	/// </summary>
	/// <returns></returns>
	public bool ResetStatePlaced()
	{
		if (_placedNum > 0)
		{
			// Gives back one placement and hides the overlay, since at least one placement is free
			// again; returns false when nothing was placed.
			_placedNum--;

			UpdateEffectIcon();
			_invalidEffect.SetActive(false);
			return true;
		}
		
		return false;
	}
}
