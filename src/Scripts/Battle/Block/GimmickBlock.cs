/*
 * Drives one gimmick block on the battle field. SetGimmickData reads durability and direction from
 * the gimmick data, builds the action that matches the gimmick type and draws the block, and from
 * then on most BlockBase overrides forward to that action. Hits lower durability through
 * DecDurability, which redraws the block until it breaks and then runs DestroyEffect; ForceDestroy
 * and OffsetDestroy go straight to DestroyEffect. DestroyEffect removes the object, plays the
 * break sound, lays a new floor where a floor gimmick stood and adds the gimmick's score to the
 * battle score. SetGimmickData must run before any override, since they all use the action it
 * creates.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleGimmick;
using BlockAnimation;

/// <summary>
/// ギミックブロック
/// </summary>
public class GimmickBlock : BlockBase
{
	/// <summary>
	/// Parent of the built 3D model: UpdateSprite destroys and replaces its children, and RotateDir
	/// turns each of them.
	/// </summary>
	[SerializeField]
	private Transform _model;
	/// <summary>
	/// Used only when the gimmick data gives no model name for the current durability; it is hidden
	/// once a model is built, or when there is no image name either.
	/// </summary>
	[SerializeField]
	private SpriteRenderer _spriteRenderer;

	private GimmickActionBase _gimmickAction;
	private GimmickData _gimmickData;
	private BlockAnimationBase _blockAnimation;

	/// <summary>
	/// Set when the configured durability is zero or less; such a block loses no durability from
	/// hits, and IsBroken stays false until ForceDestroy or OffsetDestroy clear this flag.
	/// </summary>
	private bool _isImmortal;
	private int _durability;
	private Direction _direction;

	/// <summary>
	/// The model name and direction last built by UpdateSprite; they are compared so the model is
	/// not rebuilt when neither has changed.
	/// </summary>
	private	Direction _curModelDir;
	private string _curModelName = string.Empty;

	/// <summary>
	/// ギミックデータ
	/// </summary>
	public GimmickData gimmickData { get { return _gimmickData; } }

	/// <summary>
	/// 耐久度
	/// </summary>
	public int durability { get { return _durability; } }

	/// <summary>
	/// 方向
	/// </summary>
	public Direction dir { get { return _direction; } }

	/// <summary>
	/// ギミック判定
	/// </summary>
	/// <typeparam name="T">判定クラス</typeparam>
	public bool IsBlock<T>()
		where T : GimmickActionBase
	{
		return (_gimmickAction is T);
	}

	/// <summary>
	/// ギミックアクション取得
	/// </summary>
	/// <typeparam name="T">取得クラス</typeparam>
	public T GetGimmickAction<T>()
		where T : GimmickActionBase
	{
		// Returns null instead of throwing when the action is of another type, so callers can test
		// the result.
		return IsBlock<T>() ? (T)_gimmickAction : null;
	}
	
	/// <summary>
	/// ブロックアニメーション取得
	/// </summary>
	/// <typeparam name="T">取得クラス</typeparam>
	public T GetBlockAnimation<T>()
		where T : BlockAnimationBase
	{
		return (_blockAnimation is T) ? (T)_blockAnimation : null;
	}

	/// <summary>
	/// ギミックデータ設定
	/// </summary>
	/// <param name="data">ギミック</param>
	public void SetGimmickData(GimmickData data)
	{
		_gimmickData = data;
		
		_durability = _gimmickData.durability;
		_direction	= _gimmickData.dir;
		// A block configured with durability 0 counts as indestructible, while one with durability
		// 3 breaks on its third counted hit.
		_isImmortal	= (_durability <= 0);

		// The action gets its back reference from SetBaseBlock here, before any forwarding
		// override below can be called.
		_gimmickAction = CreateGimmickAction(_gimmickData.mGimmick.gimmickType);
		_gimmickAction.SetBaseBlock(this);

		if (Debug.isDebugBuild)
		{
			// Only in debug builds, the GameObject is renamed to the gimmick type, which shows the
			// type in the scene hierarchy.
			name = _gimmickData.mGimmick.gimmickType.ToString();
		}

		UpdateSprite();
	}

	/// <summary>
	/// ギミックアクション生成
	/// </summary>
	/// <param name="type">ギミック種別</param>
	private static GimmickActionBase CreateGimmickAction(GimmickType type)
	{
		// Maps each gimmick type to a new action instance; both pipe shapes share PipeBlock, and
		// types not listed return null.
		switch (type)
		{
			case GimmickType.OBSTACLE:			return new Obstacle();
			case GimmickType.FLAG:				return new FlagBlock();
			case GimmickType.MINE:				return new MineFloor();
			case GimmickType.MOVE_FLOOR:		return new BattleGimmick.MoveFloor();
			case GimmickType.JUMP_FLOOR:		return new BattleGimmick.JumpFloor();
			case GimmickType.ROTATE_FLOOR:		return new RotateFloor();
			case GimmickType.WARP_BOTH:			return new WarpFloor();
			case GimmickType.ITEM_BOX:			return new ItemBox();
			case GimmickType.DETONATOR_FLOOR:	return new DetonatorFloor();
			case GimmickType.DETONATOR_BLOCK:	return new DetonatorBlock();
			case GimmickType.SLIP_MOVE:			return new SlipMove();
			case GimmickType.GIMMICK_MAKER_SHOT:	return new MakerShot();
			case GimmickType.GIMMICK_MAKER_RANDOM:	return new MakerRandom();
			case GimmickType.PIPE_I:
			case GimmickType.PIPE_L:			return new PipeBlock();
			case GimmickType.FORBIDDEN_FLOOR:	return new ForbiddenFloor();
			case GimmickType.SWITCH_FLOOR:		return new BattleGimmick.SwitchFloor();
			case GimmickType.BARRIER_FLOOR:		return new BattleGimmick.BarrierFloor();
			case GimmickType.SWITCH_BLOCK:		return new SwitchBlock();
			case GimmickType.ENEMY_MAKER:		return new EnemyMaker();
			case GimmickType.BONUS_BOMB:		return new BonusBomb();
			case GimmickType.TUTORIAL_ENERGY:	return new TutorialEnergy();
			case GimmickType.INVALID_POINT_FOR_JUMP:	return new InvalidPointForJump();
			case GimmickType.BOSS_JUMP_POINT:	return new BossJumpPoint();
			default:
				return null;
		}
	}

	/// <summary>
	/// 方向回転
	/// </summary>
	/// <param name="seconds">秒間隔</param>
	/// <param name="dir">進行方向</param>
	public void RotateDir(float seconds, Direction dir)
	{
		float curAngle = FieldCalc.GetDirectionAngle(_direction);
		float rotAngle = FieldCalc.GetDirectionAngle(dir);
		// Wraps the target angle so the tween takes the shorter way round: from 270 to 0 the
		// target becomes 360, a turn of +90 instead of -270.
		if (curAngle - rotAngle > 180.0f) {
			rotAngle += 360.0f;
		}
		if (rotAngle - curAngle > 180.0f) {
			rotAngle -= 360.0f;
		}

		_direction = dir;
		foreach (Transform child in _model) {
			// Each child is first set to the old angle so that every tween starts from the
			// previous direction.
			child.localRotation = Quaternion.Euler(0, 0, curAngle);
			RotateTo.Animate(child.gameObject, seconds, new Vector3(0, 0, rotAngle));
		}
	}

	/// <summary>
	/// 画像更新
	/// </summary>
	public void UpdateSprite()
	{
		///------------------------------
		// モデル生成
		///------------------------------
		string modelName = _gimmickData.GetModelName(_durability);
		// A non-empty model name takes priority over a sprite image; the name may depend on
		// durability, which is why DecDurability calls this method.
		if (0 < modelName.Length)
		{
			// 既存モデル判定
			Direction dir = _direction;
			// Returns early when the same model and direction are already built, so repeated calls
			// do not recreate the model.
			if (modelName.Equals(_curModelName) && _curModelDir == dir)
				return;
			_curModelName = modelName;
			_curModelDir = dir;

			// モデル削除
			foreach (Transform child in _model)
			{
				Destroy(child.gameObject);
			}

			// モデル生成
			GameObject mdl = BattleModelCache.Instantiate(modelName);
			mdl.transform.parent	  = _model;
			mdl.transform.localPosition = Vector3.zero;
			mdl.transform.localRotation = Quaternion.identity;
			mdl.transform.localScale	= Vector3.one;

			// モデル方向設定
			if (dir != Direction.NON)
			{
				float rotAngle = FieldCalc.GetDirectionAngle(dir);
				mdl.transform.localRotation = Quaternion.Euler(0, 0, rotAngle);
			}

			// ブロックアニメ
			_blockAnimation = mdl.GetComponent<BlockAnimationBase>();
			if (_blockAnimation != null && _blockAnimation is BlockMaker)
			{
				// A maker model is told which gimmick it produces, looked up by the data's
				// targetId, and which way that gimmick faces.
				MGimmick mTarget = MasterData.GetMGimmick(_gimmickData.mGimmick.targetId);
				((BlockMaker)_blockAnimation).SetTargetGimmick(mTarget, dir);
			}

			// 通常スプライトを非表示
			_spriteRenderer.gameObject.SetActive(false);
		}
		///------------------------------
		// スプライト生成
		///------------------------------
		else
		{
			string imageName = _gimmickData.GetImageName(_durability);
			if (0 < imageName.Length)
			{
				// Loads from Resources under Sprites/Gimmicks; if the load finds nothing, the
				// previous sprite is left as it was.
				var sprite = Resources.Load<Sprite>("Sprites/Gimmicks/" + imageName);
				if (sprite)
				{
					_spriteRenderer.sprite = sprite;
					if (_direction != Direction.NON)
					{
						float angle = FieldCalc.GetDirectionAngle(_direction);
						_spriteRenderer.transform.localRotation = Quaternion.Euler(0, 0, angle);
					}
				}
			}
			else
			{
				_spriteRenderer.gameObject.SetActive(false);
			}
		}
	}

	///------------------------------
	// ブロック継承用メソッド
	///------------------------------
	public override bool IsBroken()
	{
		// True only for a mortal block whose durability has fallen to zero or below.
		return !_isImmortal && (_durability <= 0);
	}

	public override BlockAttribute GetBlockAttribute()
	{
		return _gimmickAction.GetBlockAttribute();
	}

	public override bool IsBlockImmortal()
	{
		return _isImmortal;
	}

	public override Direction DirOnRotate(Direction dir)
	{
		return _gimmickAction.DirOnRotate(dir);
	}

	public override Direction DirOnThrough(Direction dir)
	{
		return _gimmickAction.DirOnThrough(dir);
	}

	public override bool IsDisableStop()
	{
		return _gimmickAction.IsDisableStop();
	}

	public override void ForceDestroy()
	{
		// Durability 0 with the immortal flag cleared makes IsBroken true before BreakAction and
		// DestroyEffect run; OffsetDestroy does the same but passes OFFSET as the destroy type.
		_durability = 0;
		_isImmortal = false;
		BreakAction(null);
		DestroyEffect(BlockDestroyType.NORMAL);
	}

	public void DecDurability()
	{
		// Each call removes one point; the block breaks once IsBroken turns true, and otherwise
		// its model or sprite is refreshed for the new durability.
		_durability--;
		if (IsBroken())
		{
			DestroyEffect(BlockDestroyType.NORMAL);
		}
		else
		{
			UpdateSprite();
		}
	}

	public void OffsetDestroy()
	{
		_durability = 0;
		_isImmortal = false;
		BreakAction(null);
		DestroyEffect(BlockDestroyType.OFFSET);
	}

	private void DestroyEffect(BlockDestroyType destroyType)
	{
		///--------------------------
		// 削除終了アクションを作成
		///--------------------------
		System.Action destroyFunc = () =>
		{
			Destroy(gameObject);
		};
		///--------------------------
		// 削除アニメーションあり判定
		///--------------------------
		bool breakAnime = _gimmickAction.BreakAnimation(destroyType, destroyFunc);
		// When the action plays its own break animation, it receives destroyFunc to call at the
		// end; otherwise the generic break effect is spawned and the object destroyed at once.
		// Unity defers Destroy to the end of the frame, so the sound, floor and score steps below
		// still run.
		if (breakAnime == false) {
			///--------------------------
			// ブロック削除エフェクト
			///--------------------------
			FieldEffectFunc.AddGimmickBreakEffect(gameObject);
			destroyFunc();
		}
		
		///--------------------------
		// SE
		///--------------------------
		SeDefine se = _gimmickAction.GetBreakSe();
		if (se != null)
		{
			se.Play();
		}

		///--------------------------
		// 大陸床生成
		///--------------------------
		if (IsBlockAttributeFloor())
		{
			// A broken floor gimmick leaves a new floor at the nearest field point: cooled lava
			// for a detonator floor, a flat normal floor for every other floor gimmick.
			FieldPoint pos = @field.setting.GetNearFieldPoint(this);
			if (IsBlock<DetonatorFloor>())
			{
				@field.CreateColdLavaFloor(pos.x, pos.y);
			}
			else
			{
				@field.CreateNormalFloor(pos.x, pos.y, BattlePrefab.NORMAL_FLOOR_FLAT);
			}
		}

		///--------------------------
		// スコアの加算
		///--------------------------
		int	objscore = gimmickData.mGimmick.score;
		// AddObjectScore returns the gain including the bonus rate, so a score of 100 with a rate
		// of 0.05 returns 105; that value is what the floating score effect shows.
		int addscore = @field.battleScore.AddObjectScore(objscore);
		@field.fieldEffects.AddScoreEffect(this, addscore);
		@field.UpdateScore();
	}

	protected override void OnInit()
	{
		_gimmickAction.OnInit();
	}

	protected override void OnBattleStart()
	{
		_gimmickAction.OnBattleStart();
	}

	protected override void OnHit(Ball ball)
	{
		bool preventDecDurable = false;
		// The action may set preventDecDurable so that this hit costs no durability.
		_gimmickAction.OnHit(ball, out preventDecDurable);

		// 無敵 or 耐久値消費防止
		if (!_isImmortal && !preventDecDurable)
		{
			DecDurability();

			// ギミックブロック耐久値減少エフェクト
			FieldEffectFunc.AddGimmickHitEffect(gameObject);
		}
	}
	
	protected override void OnThrough(Ball ball)
	{
		_gimmickAction.OnThrough(ball);
	}

	protected override void OnBroken(Ball ball)
	{
		_gimmickAction.OnBroken(ball);
	}

	protected override List<BlockEffect> GetBlockEffectList()
	{
		return _gimmickAction.GetBlockEffectList();
	}

	protected override bool IsEnableIgnition()
	{
		return _gimmickAction.IsEnableIgnition();
	}

	protected override bool IsEnableTransparent(FieldPoint pos, Direction dir)
	{
		// Only the direction is forwarded; the field position is not used.
		return _gimmickAction.IsEnableTransparent(dir);
	}
}
