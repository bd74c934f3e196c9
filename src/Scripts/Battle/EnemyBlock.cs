/*
 * Enemy block whose footprint, HP and effects come from the EnemyData given to SetEnemyData.
 * Damage lowers HP at once but defers the damage display, HP bar, score and defeat until after a
 * delay queued on this object. Defeat goes through ForceDestroy, which runs the shared break
 * handling and starts DefeatEffect. That coroutine plays explosions and the defeat animation
 * before destroying the object. Paralysis set by SetParalyze is cleared at the next turn end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 敵ブロック
/// </summary>
public class EnemyBlock : BlockBase
{
    /// <summary>
    /// Wait given to the field's ball on defeat, longer for bosses.
    /// </summary>
    const float DEFEAT_WAIT_NORMAL = 1;
    const float DEFEAT_WAIT_BOSS = 5;
    /// <summary>
    /// 耐久値の文字などをのせるプレートオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject _durabilityPlate;

    /// <summary>
	/// 耐久値テキストメッシュ
	/// </summary>
	[SerializeField]
    private TextMesh _durabilityTextMesh;

    /// <summary>
    /// 画像スプライト
    /// </summary>
    [SerializeField]
    private SpriteRenderer _spriteRenderer;

    /// <summary>
    /// 画像のベースのプレート
    /// </summary>
    [SerializeField]
    private Transform _basePlate;

    /// <summary>
    /// アニメーター
    /// </summary>
    [SerializeField]
    private Animator _animator;

    /// <summary>
    /// 最大体力値
    /// </summary>
    private int _baseDurability;

	/// <summary>
	/// 耐久値
	/// </summary>
	private int _durability;

    /// <summary>
    /// ヒットポイントバー
    /// </summary>
    private HpBarBase _hpBar;

    /// <summary>
    /// 敵情報
    /// </summary>
    private EnemyData _enemyData;
    public EnemyData enemyData { get { return _enemyData; } }

    /// <summary>
    /// ボスフラグ
    /// </summary>
    private bool _isBoss = false;
	public bool isBoss { get { return _isBoss; } }

    private bool _isParalyze = false;
    private GameObject _paralyzeEffect;

	public EnemyBlock(){}

	/// <summary>
	/// 占有サイズx
	/// </summary>
	public override int width {
		get {
            // The footprint comes from _enemyData, so SetEnemyData must run before any point-list
            // or transparency query.
            return _enemyData.width;
		}
	}

	/// <summary>
	/// 占有サイズy
	/// </summary>
	public override int height {
		get {
            return _enemyData.height;
		}
	}
    
    /// <summary>
    /// 敵ブロックのHP
    /// </summary>
    public int durability {
        get {
            return _durability;
        }
    }

    public void SetEnemyData(EnemyData data, int enemyLevel, bool isBoss, bool isDisplayHp, Field field)
    {
        _enemyData = data;

        // Integer scaling adds 10% per level, with a floor of 1. Durability 100 at level 3 gives
        // 100*13/10 = 130, and durability 0 still gives 1.
        _baseDurability = Mathf.Max(1, data.durability * (10 + enemyLevel) / 10); // 10% * level 上昇
		_durability = _baseDurability;
        
        // 画像を表示
        _durabilityPlate.SetActive(isDisplayHp);
        _durabilityTextMesh.text = string.Format ("{0:####}", _durability);
        Sprite sprite = SpriteLoadFunc.GetEnemySprite(data);
        if (sprite) {
            _spriteRenderer.sprite = sprite;
            _spriteRenderer.transform.localScale = Vector3.one * 0.6f; // 画像サイズ 50x50 5x5 が 身1
        }

        _isBoss = isBoss;

        // 2x2なら機体大きさ2
        int scale = Mathf.Min(data.width, data.height);
        // Plate scale follows the smaller side, so a 2x2 enemy gets a scale-2 plate.
        _basePlate.localScale = Vector3.one * scale;
        // A one-row enemy wider than one cell gets its plate shifted left and cloned once per
        // extra column. With width 3 and line width w, the plates land at centre - w, centre and
        // centre + w.
        if (scale == 1 && data.width > 1 && field != null && field.setting != null) {
            var width = field.setting.GetLineWidth();
            var pos = _basePlate.position;
            pos.x -= width * (data.width - 1) * 0.5f;
            _basePlate.position = pos;
            
            for (int i = 1; i < data.width; ++i) {
                pos.x += width;
                var plate = GameObject.Instantiate(_basePlate.gameObject);
                plate.transform.parent = _basePlate.parent;
                plate.transform.position = pos;
            }
        }
    }

    public void SetParalyze() {
        _isParalyze = true;
        _paralyzeEffect = FieldEffectFunc.AddParalyzeEffect(gameObject);
    }

    public bool IsParalyze() {
        return _isParalyze;
    }

    public void SetHpBar (HpBarBase hpBar)
    {
        _hpBar = hpBar;
    }
    public void Damage (int damage, float delayTime)
    {
        // HP drops immediately and may go negative, but decValue is clamped to the HP that was
        // left. For example, 50 damage on 30 HP moves the bar by 30 while _durability becomes -20.
        int decValue = Math.Min(damage, _durability);
        _durability -= damage;
        int dmgValue = damage;
        // restValue holds the HP after this hit, so the deferred defeat check uses this hit's
        // result even if more damage arrives before execute runs.
        int restValue = _durability;

        Action execute = () => {
            field.fieldEffects.AddEnemyDamageEffect(this, dmgValue);
            // フィールド上のHPメーター更新
            if (_hpBar != null) {
                _hpBar.DecValue(decValue);
            }
            // Shows HP as of when execute runs, which already includes any later hits.
            _durabilityTextMesh.text = string.Format("{0:#,###}", _durability);
            
            // A lethal hit scores both the defeat bonus from base HP and the damage value itself.
            if (restValue <= 0) {
                ForceDestroy();
                int score = field.battleScore.AddDefeatDurability(_baseDurability);
                field.fieldEffects.AddScoreEffect(this, score);
                field.UpdateScore();
            } else {
                _animator.SetTrigger("Impact");
            }
            int score2 = field.battleScore.AddDamage(dmgValue);
            field.fieldEffects.AddScoreEffect(this, score2);
            field.UpdateScore();
        };
        // execute runs after delayTime through the animation queue on this object.
        DelayTime.Animate(gameObject, delayTime);
        CallFunc.Animate(gameObject, execute);
    }

    protected override void OnInit ()
    {
    }
    protected override void OnTurnEnd(Ball nextBall)
    {
        // Paralysis and its effect object are cleared when the turn ends.
        if (_isParalyze) {
            _isParalyze = false;
            if (_paralyzeEffect != null) {
                Destroy(_paralyzeEffect);
            }
        }
    }

    protected override List<BlockEffect> GetBlockEffectList() {
        return _enemyData.mEnemy.blockEffects;
    }
	protected override bool IsEnableIgnition ()
	{
        return true;
    }

    protected override bool IsEnableTransparent(FieldPoint pos, Direction dir)
    {
        // Transparent when the cell one step back against dir lies inside this enemy's footprint.
        // For a 2x2 enemy at (2,2), a back cell of (3,3) gives px=1, py=1, so the check is true;
        // (4,3) gives px=2, so it is false.
        Direction revDir = FieldCalc.CalcReverseDirection(dir);
        FieldPoint hitPos = FieldCalc.CalcNextPosition(pos, revDir);
        int px = hitPos.x - this.fieldPoint.x;
        int py = hitPos.y - this.fieldPoint.y;
        return 0 <= px && px < width && 0 <= py && py < height;
    }

    public override bool IsBroken ()
	{
		return _durability <= 0;
	}

	public override BlockAttribute GetBlockAttribute ()
	{
		return BlockAttribute.AIR;
	}

	public override bool IsBlockImmortal ()
	{
		return false;
	}

    public override void ForceDestroy ()
    {
        // A boss with HP left ignores forced destruction; non-boss enemies are destroyed whatever
        // their HP.
        if (_isBoss && _durability > 0) {
            // ボスの場合、HPがのこっていれば破壊できない
            return;
        }
		if (field.ball != null) {
            float time = _isBoss ? DEFEAT_WAIT_BOSS : DEFEAT_WAIT_NORMAL;
            field.ball.SetWaitAction(time);
        }

        // HP is zeroed before BreakAction, so IsBroken reads true there, and BreakAction's own
        // guard limits it to one run.
        _durability = 0;
        BreakAction (null);
        StartCoroutine (DefeatEffect ());
    }
    
    private IEnumerator DefeatEffect ()
    {
        if (_isBoss || _enemyData.mEnemy.defeatExplode) {
            var startFieldPos = this.fieldPoint;
            // Centre of the footprint in field coordinates: a 2x2 enemy at (3,4) gives (3.5,4.5).
            float baseX = startFieldPos.x + (width - 1) * 0.5f;
            float baseY = startFieldPos.y + (height - 1) * 0.5f;

            yield return new WaitForSeconds (0.5f);
            if (field.IsEndBattle()) {
                yield return SnapShotFunc.DoSnapShot();
			}
            // 爆破演出
            const int MINI_EXPLODE_NUM = 12;
            // Twelve small blasts land at random offsets scaled by width and height, 0.12 s apart,
            // followed by one large blast at the centre.
            for (int i = 0; i < MINI_EXPLODE_NUM; ++i) {
                Vector3 pos = Vector3.zero;
                pos.x = RandomUtils.RandomBetween(-0.5f, 0.5f);
                pos.y = RandomUtils.RandomBetween(-0.5f, 0.5f);
                pos.z = RandomUtils.RandomBetween(0, 0.5f);

                var x = baseX + pos.x * width;
                var y = baseY + pos.y * height;
                var z = pos.z;

                FieldGridEffect.EXPLODE2.Play (field, x, y, z);
                
                SeDefine.EXPLODE_FLOOR.Play();

                yield return new WaitForSeconds (0.12f);
            }
            yield return new WaitForSeconds (0.5f);
            FieldGridEffect.EXPLODE4.Play (field, baseX, baseY, 1);
            SeDefine.EXPLODE4.Play();
            yield return new WaitForSeconds (1.3f);
        }

        _animator.SetTrigger ("Defeat");

        yield return new WaitForSeconds(0.5f);
        if (field.IsCondTypeEnemy() && field.IsEndBattle()) { // 条件が敵撃破かつ最終撃破のとき
            yield return SnapShotFunc.DoSnapShot(); // ムービー
        }

        // アニメが終わったら削除してよい
        yield return new WaitWhile (() => _animator.GetCurrentAnimatorStateInfo (0).normalizedTime < 1);
        // Destroyed only after the current state on animator layer 0 reaches normalizedTime 1.
        Destroy (gameObject);
    }
}
