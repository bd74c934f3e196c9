/*
 * A block that hits cannot break: it reports itself immortal with attribute BOTH. Only
 * ForceDestroy ends it, marking it broken, destroying the object, leaving a broken-wall floor at
 * its nearest field point and adding a fixed object score.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ぶっ壊れれば消えるやつ
/// </summary>
public class InvalidBlock : BlockBase
{
	private bool _destroyed;

	protected override List<BlockEffect> GetBlockEffectList()
	{
		return null;
	}

	protected override bool IsEnableIgnition()
	{
		return false;
	}

	protected override bool IsEnableTransparent(FieldPoint pos, Direction dir)
	{
		return false;
	}

	public override bool IsBroken()
	{
		return _destroyed;
	}

	public override BlockAttribute GetBlockAttribute()
	{
		return BlockAttribute.BOTH;
	}

	public override bool IsBlockImmortal()
	{
		return true;
	}

	public override void ForceDestroy()
	{
		_destroyed = true;
		BreakAction(null);

		Destroy(gameObject);
		// Unity defers Destroy to the end of the frame, so the effect can still use this object.
		FieldEffectFunc.AddGimmickBreakEffect(gameObject);

		FieldPoint pos = @field.setting.GetNearFieldPoint(this);
		@field.CreateBrokenWallFloor(pos.x, pos.y);

		// スコアの加算
		int addscore = @field.battleScore.AddObjectScore(DummyMGimmick.INVALID_BLOCK_SCORE);
		@field.fieldEffects.AddScoreEffect(this, addscore);
		@field.UpdateScore();
	}
}
