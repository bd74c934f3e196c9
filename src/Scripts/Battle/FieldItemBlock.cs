/*
 * Pickup item that stores only its master-data id and looks up the MFieldItem again for its sprite
 * and effects. Being hit or passed through removes it and sets broken, so IsBroken reports true.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// フィールドアイテムブロック
/// </summary>
public class FieldItemBlock : BlockBase
{
	[SerializeField]
	private SpriteRenderer spriteRenderer;

	/// <summary>
	/// GetMFieldItem reads this id, so SetMFieldItem must run before the sprite or the effects are
	/// needed.
	/// </summary>
	private int fieldItemId = 0;
	private bool broken = false;

	public FieldItemBlock(){}

	public MFieldItem GetMFieldItem() {
		return MasterData.GetMFieldItem (fieldItemId);
	}

	public void SetMFieldItem (MFieldItem data)
	{
        fieldItemId = data.fieldItemId;
        UpdateSprite();
	}

    private void UpdateSprite() {
		string imageName = GetMFieldItem().imageName;
		Sprite sprite = SpriteLoadFunc.GetPooledSprite("Sprites/FieldItems/" + imageName);
		if (sprite) spriteRenderer.sprite = sprite;
    }

	/// <summary>
	/// Plays the pickup sound and destroys the object; ForceDestroy then still runs BreakAction for
	/// the broken-timed effects.
	/// </summary>
	public void Remove ()
	{
        SeDefine.GET_FIELD_ITEM.Play();
        broken = true;
		Destroy (gameObject);
	}

    protected override void OnHit (Ball ball)
    {
        Remove();
    }
	protected override void OnThrough (Ball ball){
        Remove();
	}

	/// <summary>
	/// ブロック固有のエフェクトのリストを返す
	/// </summary>
	protected override List<BlockEffect> GetBlockEffectList ()
	{
		return GetMFieldItem().blockEffects;
	}
	protected override bool IsEnableIgnition ()
	{
		return false;
	}
    protected override bool IsEnableTransparent(FieldPoint pos, Direction dir)
    {
        return true;
    }

	public override bool IsBroken ()
	{
        return broken;
    }
	public override BlockAttribute GetBlockAttribute ()
	{
		return BlockAttribute.NONE;
	}
	public override bool IsBlockImmortal ()
	{
		return false;
	}
    public override void ForceDestroy() {
        Remove();
        BreakAction(null);
    }
}
