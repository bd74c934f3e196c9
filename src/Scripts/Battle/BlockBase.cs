/*
 * Abstract base for every block placed on the battle field. Initialize must run first: it stores
 * the owning field, builds the effect tables from the subclass's GetBlockEffectList, then calls
 * OnInit. The public Action methods are the entry points into a block. HitAction and BreakAction
 * apply the summed effects for their timing before calling the matching virtual hook, and the
 * other Action methods forward to hooks or count throughs. A per-turn through count lives here and
 * is cleared by ResetTurnState, so transparency depends on both the subclass rule and the THROUGH
 * allowance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ブロック基底クラス
/// </summary>
public abstract class BlockBase : MonoBehaviour
{
	/// <summary>
	/// ブロックが持つ属性
	/// </summary>
	[Flags]
	public enum BlockAttribute {
		/// <summary>
		/// Values can combine, so BOTH makes IsBlockAttributeFloor and IsBlockAttributeAir both
		/// return true.
		/// </summary>
		NONE = 0,
		FLOOR = 1 << 0,
		AIR = 1 << 1,
		BOTH = FLOOR | AIR,
	}

	/// <summary>
	/// 破壊時の処理が終了したか
	/// </summary>
	private bool _brokenActionEnd = false;

	/// <summary>
	/// このブロックを保持するフィールドへの参照
	/// </summary>
	private Field _field;

	/// <summary>
	/// 発火性フラグ
	/// </summary>
	private bool _isIgnitionBlock = false;

	/// <summary>
	/// 回転床のフラグ
	/// </summary>
	private bool _isTurnRightBlock = false;

    /// <summary>
    /// 1ターンに貫通できる回数
    /// </summary>
    private int _throughNumInTurn = 0;

    /// <summary>
    /// 1ターンに貫通した回数
    /// </summary>
    private int _throughNumInCurrentTurn = 0;

    /// <summary>
    /// ブロック固有エフェクトのタイミングごとのマップ
    /// </summary>
    private Dictionary<BlockEffectTiming, BlockBase.TimingEffect> _timingEffectMap;

    /// <summary>
    /// ブロック固有エフェクトのタイミングごと・種類ごとのマップ
    /// </summary>
    private Dictionary<BlockEffectTiming, Dictionary<BlockEffectType, BlockEffect>> _blockEffectMap = new Dictionary<BlockEffectTiming, Dictionary<BlockEffectType, BlockEffect>>();

	protected BlockBase(){}

	/// <summary>
	/// ブロック固有のエフェクトのリストを返す
	/// </summary>
	protected abstract List<BlockEffect> GetBlockEffectList ();

	/// <summary>
	/// ブロックの作成時に呼ぶ処理
	/// </summary>
    protected virtual void OnInit(){ }

	/// <summary>
	/// ボールが当たった時に呼ぶ処理
	/// </summary>
	protected virtual void OnHit(Ball ball){ }

	/// <summary>
	/// ボールが貫通した時に呼ぶ処理
	/// </summary>
	protected virtual void OnThrough(Ball ball){ }

    /// <summary>
	/// ブロックが壊された時に呼ぶ処理
	/// </summary>
	protected virtual void OnBroken(Ball ball){ }

    /// <summary>
    /// ターン終了時に呼ぶ処理
    /// </summary>
    protected virtual void OnTurnEnd(Ball nextBall){ }

    /// <summary>
    /// バトル開始時に呼ぶ処理
    /// </summary>
    protected virtual void OnBattleStart () {}

    /// <summary>
    /// バトル終了時に呼ぶ処理
    /// </summary>
    protected virtual void OnBattleEnd (BattleResult result) { }

	/// <summary>
	/// 停止禁止ブロックか、停止禁止なら true を返す
	/// </summary>
	public virtual bool IsDisableStop ()
	{
		return false;
	}

    /// <summary>
    /// 属性が床かどうか判定
    /// </summary>
    public bool IsBlockAttributeFloor() {
        // This is a bitwise test, so BOTH counts as floor and NONE counts as neither floor nor
        // air.
        return (GetBlockAttribute() & BlockAttribute.FLOOR) > 0;
    }

    /// <summary>
    /// 属性が空中かどうか判定
    /// </summary>
    public bool IsBlockAttributeAir() {
        return (GetBlockAttribute() & BlockAttribute.AIR) > 0;
    }

	/// <summary>
	/// 点対称の移動方向の回転処理。
	/// 既定では向きをそのまま返す。
	/// </summary>
	public virtual Direction DirOnRotate (Direction dir)
	{
		return dir;
	}

	/// <summary>
	/// 貫通反射の向き
	/// </summary>
	public virtual Direction DirOnThrough (Direction dir)
	{
		return dir;
	}

	/// <summary>
	/// このブロックを保持するフィールドを取得
	/// </summary>
	public Field field
	{
		get { return _field; }
	}

	/// <summary>
	/// フィールド座標
	/// </summary>
	public FieldPoint fieldPoint {
		get {
			// Needs _field from Initialize, and the field setting is queried on every read rather
			// than cached.
			return _field.setting.GetNearFieldPoint(this);
		}
	}

	/// <summary>
	/// 占有サイズx
	/// </summary>
	public virtual int width {
		get {
			return 1;
		}
	}

	/// <summary>
	/// 占有サイズy
	/// </summary>
	public virtual int height {
		get {
			return 1;
		}
	}

	/// <summary>
	/// 大型ブロック（占有サイズが1より大きい）かどうか
	/// </summary>
	public bool isBigBlock {
		get {
			return width > 1 || height > 1;
		}
	}

	/// <summary>
	/// フィールド上の座標リストを返す
	/// </summary>
	public List<FieldPoint> pointList {
		get {
			// Range 0 yields exactly the cells the block covers, clipped to the field.
			return GetNearPointList (0);
		}
	}

	/// <summary>
	/// 指定された距離内でフィールド上の座標リストを返す
	/// </summary>
	public List<FieldPoint> GetNearPointList(int range)
	{
		// Builds the rectangle from the block's origin cell, grown by range on every side and
		// clipped to 0..cols and 0..rows, with exclusive upper bounds. For example, origin (2,3)
		// with width 2, height 1 and range 1 on a 5x5 field gives x 1..4 and y 2..4, which is 12
		// points.
		var pos = _field.setting.GetNearFieldPoint(this);
		var list = new List<FieldPoint>();

		var x0 = Mathf.Max(0, pos.x-range);
		var y0 = Mathf.Max(0, pos.y-range);
		var x1 = Mathf.Min(_field.setting.cols, pos.x + width + range);
		var y1 = Mathf.Min(_field.setting.rows, pos.y + height + range);
		for (int x = x0; x < x1; ++x) {
			for (int y = y0; y < y1; ++y) {
				list.Add(new FieldPoint(x, y));
			}
		}

		return list;
	}

	/// <summary>
	/// ブロックに紐付くエフェクトを返す
	/// </summary>
	public BlockEffect GetBlockEffect(BlockEffectTiming timing, BlockEffectType type) {
        // Two-level lookup that returns null when either the timing or the type has no entry, so
        // callers must check for null.
        if (!_blockEffectMap.ContainsKey(timing)) {
            return null;
        }
        Dictionary<BlockEffectType, BlockEffect> effMap = _blockEffectMap[timing];
        if (!effMap.ContainsKey(type)) {
            return null;
        }
        return effMap[type];
    }

	/// <summary>
	/// ブロックに紐付くエフェクトをセット
	/// </summary>
    private void SetBlockEffect(BlockEffect eff) {
        if (!_blockEffectMap.ContainsKey(eff.timing)) {
            _blockEffectMap[eff.timing] = new Dictionary<BlockEffectType, BlockEffect>();
        }
        // A later effect with the same timing and type replaces the earlier one here, while
        // InitBlockEffects still adds the later value into the timing totals.
        _blockEffectMap[eff.timing][eff.type] = eff;
    }

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Initialize (Field field)
	{
		// _field is set first because later calls read it, and the effect tables are built before
		// OnInit, so the subclass hook already sees them.
		_field = field;
		InitBlockEffects();
		OnInit();
	}


    /// <summary>
    /// Per-timing totals filled by InitBlockEffects and applied by DoEffect; a null entry in
    /// _timingEffectMap means that timing has no effects.
    /// </summary>
    private class TimingEffect {
        public int bonusComboNum = 0;
        public int bonusComboRate = 0;
        public int bonusDraw = 0;
        public int bonusBomb = 0;
        public int bonusPenetrate = 0;
        public int bonusEnergy = 0;
        public int bonusRange = 0;
        public List<BlockEffect> otherEffects = null;
        public TimingEffect() {}
    }

    // ブロック固有エフェクト初期設定
    private void InitBlockEffects() {
		// タイミングごとの初期設定
		_timingEffectMap = new Dictionary<BlockEffectTiming, TimingEffect>();
		// Seeding these keys lets HitAction and BreakAction index the map directly even when the
		// block has no effects.
		_timingEffectMap[BlockEffectTiming.NONE] = null;
		_timingEffectMap[BlockEffectTiming.BROKEN] = null;
		_timingEffectMap[BlockEffectTiming.HIT] = null;
		_timingEffectMap[BlockEffectTiming.TURN_END] = null;
		_timingEffectMap[BlockEffectTiming.OTHER] = null;
		
		// ブロック固有エフェクトをセット
		var effList = GetBlockEffectList();
		// A null list leaves every timing null, so DoEffect does nothing for this block.
		if (effList == null) return;
        foreach (var eff in effList) {
            if (!eff.IsValidEffect()) {
                // Invalid entries are reported in an error dialog and skipped, so they add nothing
                // to any table.
                DialogFunc.AddErrorDialog(string.Format("不正なデータが見つかりました\nTiming:{0}\nType:{1}\n", eff.timing, eff.type));
                continue;
            }
            SetBlockEffect(eff);
            var tmEff = _timingEffectMap[eff.timing];
            if (tmEff == null) {
                tmEff = new TimingEffect();
                _timingEffectMap[eff.timing] = tmEff;
            }
            // ADD_COMBO, MUL_COMBO, RECOVER_BOMB, DRAW_CARD and ADD_PENETRATE add up across
            // entries. IGNITION, GENERATE_ENERGY and THROUGH assign instead, so the last entry of
            // each wins. TURN_RIGHT and THROUGH set block-wide state rather than a timing total.
            switch (eff.type) {
              case BlockEffectType.ADD_COMBO:
                tmEff.bonusComboNum += eff.value;
                break;
              case BlockEffectType.MUL_COMBO:
                tmEff.bonusComboRate += eff.value;
                break;
              case BlockEffectType.RECOVER_BOMB:
                tmEff.bonusBomb += eff.value;
                break;
              case BlockEffectType.DRAW_CARD:
                tmEff.bonusDraw += eff.value;
                break;
              case BlockEffectType.ADD_PENETRATE:
                tmEff.bonusPenetrate += eff.value;
                break;
              case BlockEffectType.IGNITION:
                tmEff.bonusRange = eff.value;
                _isIgnitionBlock = true;
                break;
              case BlockEffectType.TURN_RIGHT:
                _isTurnRightBlock = true;
                break;
              case BlockEffectType.GENERATE_ENERGY:
                tmEff.bonusEnergy = eff.value;
                break;
              case BlockEffectType.THROUGH:
                _throughNumInTurn = eff.value;
                break;
              // Area effects are kept whole rather than summed, so DoEffect replays each one with
              // its own range and value.
              case BlockEffectType.RANGE_DAMAGE:
              case BlockEffectType.PARALYSIS:
                if (tmEff.otherEffects == null) {
                    tmEff.otherEffects = new List<BlockEffect>();
                }
                tmEff.otherEffects.Add(eff);
                break;
            }
        }
	}

    /// <summary>
    /// ターンが終わるたびによばれる
    /// </summary>
    public void ResetTurnState() {
        // Restores this turn's through allowance; otherwise a THROUGH block stays solid once its
        // allowance is used.
        _throughNumInCurrentTurn = 0;
    }

    /// <summary>
    /// Applies one timing's totals. ball may be null, as the subclasses' ForceDestroy passes
    /// through BreakAction. In that case only the ball-independent parts still apply: card draws,
    /// bombs, the energy spawn and area damage.
    /// </summary>
    private void DoEffect(TimingEffect effects, Ball ball) {
        if (effects == null) return;
        if (effects.bonusComboNum > 0 && ball != null) {
            ball.AddEnergyWithEffect(effects.bonusComboNum, transform);
        }
        if (effects.bonusComboRate > 0 && ball != null) {
            ball.SetWaitActionForEnergyBonus(effects.bonusComboRate);
        }
        if (effects.bonusDraw > 0) {
            _field.DrawCard(effects.bonusDraw);
        }
        if (effects.bonusBomb > 0) {
            _field.restBombs += effects.bonusBomb;
        }
        if (effects.bonusPenetrate > 0 && ball != null) {
            ball.AddPenetrate(effects.bonusPenetrate);
        }
        if (effects.bonusRange > 0 && ball != null) {
            ball.AddRangeWithEffect(effects.bonusRange, transform);
        }
        // Unity's integer Random.Range excludes its upper bound, giving 0..99, so bonusEnergy acts
        // as a percent chance. A value of 30 spawns field energy on about 30 of 100 triggers, and
        // 0 never does.
        if (effects.bonusEnergy > UnityEngine.Random.Range(0, 100)) {
            _field.AddRandomFieldEnergyWithJump(this.fieldPoint, 0, 5);
        }
        if (effects.otherEffects == null) return;
        foreach (var eff in effects.otherEffects) {
            if (eff.type == BlockEffectType.RANGE_DAMAGE) {
                var damageEffect = FieldDamageEffect.Create(Ball.ExplodeType.EXPLODE3);
                FieldPoint tmpPoint = _field.setting.GetNearFieldPoint(this);
                // The damage is centred on the block's origin cell, and a present ball receives
                // the effect's waitActionTime.
                _field.FieldDamage(tmpPoint, eff.range, eff.value, false, damageEffect);
                if (ball != null) {
                    ball.SetWaitAction(damageEffect.waitActionTime);
                }
            } else if (eff.type == BlockEffectType.PARALYSIS) {
                var damageEffect = FieldDamageEffect.Create(Ball.ExplodeType.THUNDER);
                FieldPoint tmpPoint = _field.setting.GetNearFieldPoint(this);
                // Differs from RANGE_DAMAGE only in the true flag and the thunder effect.
                _field.FieldDamage(tmpPoint, eff.range, eff.value, true, damageEffect);
                if (ball != null) {
                    ball.SetWaitAction(damageEffect.waitActionTime);
                }
            }
        }
    }

    /// <summary>
    /// ブロックがヒットしたときの処理
    /// </summary>
    public void HitAction(Ball ball) {
        // Shared HIT effects run before the subclass hook, so the hook sees the ball already
        // modified.
        DoEffect(_timingEffectMap[BlockEffectTiming.HIT], ball);
        OnHit(ball);
    }

    /// <summary>
    /// ブロックが貫通されたときの処理
    /// </summary>
    public void ThroughAction(Ball ball) {
        // Counted before the hook; IsTransparentBlock compares this count with the THROUGH
        // allowance.
        _throughNumInCurrentTurn++;
        OnThrough(ball);
    }

    /// <summary>
    /// ブロック終了時に呼ぶ処理
    /// </summary>
    public void BreakAction (Ball ball)
    {
        // The guard makes the broken effects, random block creation and OnBroken run at most once
        // per block.
        if (_brokenActionEnd) return;
        _brokenActionEnd = true;
        DoEffect(_timingEffectMap[BlockEffectTiming.BROKEN], ball);
        // Asks the field for BROKEN-timed random gimmick and enemy block creation at this block.
        _field.CreateGimmickBlockRandom(this, BlockEffectTiming.BROKEN, 0);
        _field.CreateEnemyBlockRandom(this, BlockEffectTiming.BROKEN, 0);
        OnBroken(ball);
    }

    /// <summary>
    /// ターン終了時に呼ばれる処理
    /// </summary>
    public void TurnEndAction (Ball nextBall)
    {
        OnTurnEnd(nextBall);
    }

    /// <summary>
    /// バトル開始時に呼ばれる処理
    /// </summary>
    public void BattleStartAction () {
        OnBattleStart();
    }

    /// <summary>
    /// バトル終了時に呼ばれる処理
    /// </summary>
    public void BattleEndAction (BattleResult result) {
        OnBattleEnd(result);
    }

    /// <summary>
	/// ブロックが壊れているかを返す
	/// </summary>
	public abstract bool IsBroken ();

	/// <summary>
	/// 発火効果を持つかどうかを返す
	/// </summary>
	protected abstract bool IsEnableIgnition ();

	/// <summary>
	/// 貫通状態を返す
	/// </summary>
    protected abstract bool IsEnableTransparent (FieldPoint pos, Direction dir);

    /// <summary>
    /// ブロックの属性を返す
    /// </summary>
    public abstract BlockAttribute GetBlockAttribute ();

    /// <summary>
    /// 破壊不能なブロックならtrue
    /// </summary>
    public abstract bool IsBlockImmortal ();
    
    /// <summary>
    /// 強制破壊
    /// </summary>
    public abstract void ForceDestroy ();    

    /// <summary>
    /// ヒットした時の処理(シミュレーション)
    /// </summary>
    public void HitSimulate(Ball ball) {
    }
    
    /// <summary>
    /// 貫通した時の処理(シミュレーション)
    /// </summary>
    public void ThroughSimulate(Ball ball) {
        // Counts toward the same per-turn through allowance as ThroughAction, but without the
        // hook.
        _throughNumInCurrentTurn++;
    }

    /// <summary>
    /// 貫通できるかどうか
    /// </summary>
    public bool IsTransparentBlock(FieldPoint pos, Direction dir) {
        // Subclass transparency wins. Otherwise the block is passable only while this turn's
        // throughs are below the allowance. With an allowance of 2, the first two checks see
        // counts 0 and 1 and return true; the third sees 2 and returns false.
        if (IsEnableTransparent(pos, dir)) {
            return true;
        }
        return _throughNumInTurn > _throughNumInCurrentTurn;
    }

    /// <summary>
    /// 発火効果を持つブロックかどうか
    /// </summary>
    public bool IsIgnitionBlock() {
        if (IsEnableIgnition()) return true;
        // True also when any IGNITION effect was loaded, even if the subclass itself never
        // ignites.
        return _isIgnitionBlock;
    }

    /// <summary>
	/// 回転床かどうか
	/// </summary>
	public bool IsTurnRightBlock ()
	{
		return _isTurnRightBlock;
	}

}
