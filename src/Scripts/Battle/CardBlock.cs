/*
 * Player-placed reflector block built from a Card. SetCardData fills its visuals and supplies its
 * effect list, and a TouchScript transform gesture lets the player drag it. While dragging,
 * DragMove follows the finger and snaps to grid cells. On release the block goes back to the card
 * if dropped outside the field, moves if the field accepts the new cell, or returns to where the
 * drag began. Each hit costs one durability and adds the reflector's damage bonus to the ball, and
 * at zero durability the object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using TouchScript.Gestures;

/// <summary>
/// カードタイプの駒
/// </summary>
[RequireComponent(typeof(TransformGesture))]
[RequireComponent(typeof(BoxCollider2D))]
public class CardBlock : BlockBase
{
    /// <summary>
    /// Screen-space offset added to the touch point so the dragged block sits left of and above the
    /// finger.
    /// </summary>
    public readonly static Vector2 DRAG_ICON_DIFF = new Vector2(-20, 80);
    /// <summary>
    /// 耐久値を表示するオブジェクト
    /// </summary>
    [SerializeField]
    private NumberObject _durability;

    /// <summary>
    /// エフェクトアイコン
    /// </summary>
    [SerializeField]
    private SpriteRenderer _effectIcon;

    /// <summary>
    /// カードアイコン
    /// </summary>
    [SerializeField]
    private SpriteRenderer _cardIcon;

    [SerializeField]
    private MeshRenderer _boxMeshRenderer;

    [SerializeField]
    private Texture2D[] _boxTextures;

    private Card _card = null;

    private BoxCollider2D _collider;
    private GameObject _effectEmission;

    /// <summary>
	/// リフレクターID (MReflector.id)
	/// </summary>
	private int _reflectorId = 0;
	public int reflectorId { get { return _reflectorId; } }

    void Start ()
    {
        var gesture = GetComponent<TransformGesture>();
        // The three handlers share startPosition and dragPosition, and TransformStarted records
        // the origin the later handlers rely on.
        gesture.TransformStarted += new System.EventHandler<System.EventArgs>(OnTransformStarted);
        gesture.Transformed += new System.EventHandler<System.EventArgs>(OnTransformed);
        gesture.TransformCompleted += new System.EventHandler<System.EventArgs>(OnTransformCompleted);

        // touchEnable reads this cached collider.
        _collider = GetComponent<BoxCollider2D>();
    }

    /// <summary>
    /// ドラッグ時の処理
    /// </summary>
    private Vector3 DragMove(object sender)
    {
        var gesture = sender as TransformGesture;
        // Converts to world space and then to the nearest cell. Outside the field the block
        // follows freely; inside, it snaps to the cell and plays the slide sound only when the
        // snapped position changes.
        Vector2 pos = gesture.ScreenPosition + DRAG_ICON_DIFF;
        var worldPos = field.setting.GetWorldPosition(pos);
        FieldPoint near = field.setting.GetNearFieldPoint((Vector2)worldPos);
        if (field.setting.IsOutOfField(near.x, near.y)) {
            // フィールド外なら追従
            transform.position = worldPos;
        } else {
            var newPos = field.setting.GetGridPosition(near.x, near.y);
            // スナップ
            if (transform.position != newPos) {
                SeDefine.REFLECTOR_SLIDE.Play();
            }
            transform.position = newPos;
        }
        // Returns the unsnapped world point, which OnTransformCompleted uses to pick the drop
        // cell.
        return worldPos;
    }

    /// <summary>
    /// カードをセット
    /// </summary>
    public void SetCardData (Card card, bool isDragIcon)
    {
        _reflectorId = card.reflectorInfo.reflectorId;
        _card = card;
        _cardIcon.sprite = card.cardIconSprite;
        _effectIcon.sprite = card.effectIconSprite;
        _durability.value = card.durabilityValue;

        var rarity = card.reflectorInfo.mData.rarity;
        // Rarity values are expected to start at 1, so rarity 1 selects _boxTextures[0].
        _boxMeshRenderer.material.mainTexture = _boxTextures[(int)rarity - 1];

        // Drag icons skip both the emission effect and the on-field icon change.
        if (!isDragIcon) {
            // エフェクト
            _effectEmission = FieldEffectFunc.AddFieldEffect("Animation/ReflectorEmission", transform);

			var mData = card.reflectorInfo.mData;
			if (mData.IsChangeOnField()) {
				// After a 1-second delay the icon switches to the field thumbnail, and smoke plays
				// one unit along -z rotated by the 3D tilt.
				DelayTime.Animate(gameObject, 1f);
				CallFunc.Animate(gameObject, delegate {
					_cardIcon.sprite = SpriteLoadFunc.GetReflectorThumbnailForField(mData);
					var pos = transform.position + BattleSetting.OBJECT_QUATERNION_3D * new Vector3(0, 0, -1);
					FieldEffectFunc.AddFieldEffect("Particle/ChangeSmoke", transform, pos);
				});
			}
        }
    }
    public bool touchEnable
    {
        get
        {
            return _collider.enabled;
        }
        set
        {
            _collider.enabled = value;
            // エフェクト
            if (_effectEmission)
            {
                // Turning touch off also hides the emission effect, when one exists.
                _effectEmission.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Each hit removes one durability and adds the reflector's damageBonus to the ball's damage
    /// rate; reaching 0 destroys the object.
    /// </summary>
    protected override void OnHit(Ball ball)
    {
        // ダメージ
        _durability.value = _durability.value - 1;

        // 与ダメージボーナス
        int bonus = _card.reflectorInfo.damageBonus;
        ball.AddDamageRate(bonus);
        field.fieldEffects.AddDamageBonusEffect(this, bonus);

        // break
        if (_durability.value == 0)
        {
            Destroy(gameObject);
        }
    }
    protected override void OnBroken (Ball ball)
    {
        // デッキに戻す
        if (!field.ExistReflectorOnField(_reflectorId)) {
            // Recharges the deck with this reflector id only when ExistReflectorOnField reports
            // none on the field.
            field.battleDeck.Charge (_reflectorId);
        }

        FieldEffectFunc.AddGimmickHitEffect (gameObject);
        SeDefine.OBJECT_BREAK.Play();
    }

    protected override List<BlockEffect> GetBlockEffectList() {
        return _card.reflectorInfo.blockEffects;
    }
    protected override bool IsEnableIgnition () {
        return false;
    }
    protected override bool IsEnableTransparent(FieldPoint pos,Direction dir)
    {
        return false;
    }
    public override bool IsBroken()
    {
        return _durability.value == 0;
    }
    public override BlockBase.BlockAttribute GetBlockAttribute() {
        return BlockAttribute.AIR;
    }
    public override bool IsBlockImmortal() {
        return false;
    }
    public override bool IsDisableStop ()
    {
        return true;
    }
    public override void ForceDestroy() {
        // Durability is zeroed first, so IsBroken already reports true while BreakAction runs with
        // a null ball.
        _durability.value = 0;
        BreakAction(null);
        Destroy(gameObject);
    }

    private Vector3 startPosition;
    private Vector3 dragPosition;

    void OnTransformStarted(object sender, System.EventArgs e){
        startPosition = transform.position;
        dragPosition = DragMove(sender);
    }

    void OnTransformed (object sender, System.EventArgs e)
    {
        dragPosition = DragMove(sender);

    }
    void OnTransformCompleted(object sender,System.EventArgs e)
    {
        float time = 0.1f;
        // The drop cell comes from the last unsnapped drag point, not the block's snapped
        // position.
        FieldPoint near = field.setting.GetNearFieldPoint((Vector2)dragPosition);

        // Dropped outside the field: the block animates toward the card's position, then the card
        // is reset, this object is removed from the field and destroyed.
        if (field.setting.IsOutOfField(near.x, near.y) && _card != null)
        {
            // field外  --> 反射版破壊
            var pos = TransformCalc.CalcTargetDepthPosition(_card.transform.position, 0);
            MoveTo.Animate(gameObject, 0.1f, pos);
            CallFunc.Animate(gameObject, delegate {
                _card.ResetStatePlaced();
                field.RemoveFieldObject(this);
                Destroy(gameObject);
            });
            return;
        }
		FieldPoint prevNear = field.setting.GetNearFieldPoint((Vector2)startPosition);
		// Dropping on the drag's starting cell just returns the block there with the set sound.
		if(near.x == prevNear.x && near.y == prevNear.y){
            // 置いた位置と一緒だったら戻るだけ
            MoveTo.Animate(gameObject, time, startPosition);
            SeDefine.REFLECTOR_SET.Play();

		} else {
			if (field.IsCardEnablePoint(near)) {
				// Both IsCardEnablePoint and ReplaceFieldObject must succeed; otherwise the block
				// returns to its start with the cancel sound.
				if (field.ReplaceFieldObject(this, near.x, near.y)) {
					Vector3 iPos = field.setting.GetGridPosition(near.x, near.y);
					MoveTo.Animate(gameObject, time, iPos);
                    SeDefine.REFLECTOR_SET.Play();

				} else {
					// 置けない場所なら戻る
					MoveTo.Animate(gameObject, time, startPosition);
                    SeDefine.REFLECTOR_CANCEL.Play();

				}
			} else {
				// 置けない場所
				MoveTo.Animate(gameObject, time, startPosition);
                SeDefine.REFLECTOR_CANCEL.Play();

			}
		}
    }
    
}
