/*
 * Moves one shot of the ball across the field grid. Initialize places it and StartAction gives it
 * a direction. Each Update then adds to progress and steps cell by cell through ThroughAction,
 * bouncing off non-transparent cells through BlockHitAction and RotateAction, adding combo and
 * raising speed. After enough direction changes hitCheckTime starts running, and past
 * VALID_COMBO_TIME the ball slows until IsEndAction holds. It then explodes once through the
 * StartExplode coroutine, waits, destroys itself and passes _lastValidPos to the field's NextTurn.
 * The wait fields pause this flow in a fixed order at the top of Update.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

public class Ball : MonoBehaviour
{
	public enum ExplodeType {
		NONE = 0,
		EXPLODE1,
		EXPLODE2,
		EXPLODE3,
		EXPLODE4,
		THUNDER,
	}

    // 速度に関する値
    const float MAX_ROTATE_SPEED = 1800f;
    /// <summary>
    /// Move speeds are in cells per second: BallMoveUpdate adds curMoveSpeed * deltaTime to
    /// progress and takes one cell step each time progress exceeds 1.
    /// </summary>
    const float MAX_MOVE_SPEED = 240f;
    /// <summary>
    /// Scales ballDeviation when placing the spark effect at a bounce, so the spark sits 0.4 of the
    /// deviation toward the wall that was hit.
    /// </summary>
    const float FRICTION_RADIUS = 0.4f;
    const float BALL_RADIUS = 0.5f;
    const float BASE_MOVE_SPEED = 20;
    /// <summary>
    /// Rotation speeds are degrees per second for the Scaler spin in Update; BASE_ROTATE_SPEED is
    /// also added on top during deceleration, so the ball keeps spinning when stopped.
    /// </summary>
    const float BASE_ROTATE_SPEED = 400;
    const float HOLD_ROTATE_SPEED = 800;
    /// <summary>
    /// A boosting bounce adds 1 to move speed and multiplies by BOOST_MOVE_MUL; rotation adds
    /// BOOST_ROTATE_ADD and multiplies by BOOST_ROTATE_MUL, e.g. 400 -&gt; (400+100)*1.1 = 550.
    /// </summary>
    const float BOOST_MOVE_MUL = 1;
    const float BOOST_MOVE_ADD = 1;
    const float BOOST_ROTATE_MUL = 1.1f;
    const float BOOST_ROTATE_ADD = 100;
    /// <summary>
    /// Subtracted from progress on each bounce, so the ball pauses for about 2.5 cells' worth of
    /// travel time before it can step again.
    /// </summary>
    const float BOUND_STOP = 2.5f;

    // コンボ上限値
    const int MAX_COMBO = 999999;

    // 停止チェック開始までの跳ね返り数
    const int CHECK_TIME_START_BOUNDS	= 5;
    // 停止有効になるまでの時間
    const float VALID_COMBO_TIME = 3.0f;
    // 減速到達時間
    const float DECELERATE_TIME = 1.5f;



    private ParticleSystem chargeEffect;
    private GameObject centerLineEffect;

    private Field _field;
    private FieldPoint _ballPos;
    private Direction _ballDir;
    /// <summary>
    /// Last cell where the field allows stopping; it becomes the start point handed to NextTurn,
    /// not the exact cell the ball ended on.
    /// </summary>
    private FieldPoint _lastValidPos;
    private Transform scaler;
    /// <summary>
    /// Fraction of the way from _ballPos to the next cell; it can go negative after a bounce, which
    /// UpdateCurrentPosition treats as zero.
    /// </summary>
    private float progress;

    private int _comboNum;
    /// <summary>
    /// Counts direction changes; the hit-check timer only starts once this exceeds
    /// CHECK_TIME_START_BOUNDS.
    /// </summary>
    private int _dirChangeNum;

    private int _range;
    private int _damageRate;
    private int _penetrate;
    /// <summary>
    /// A non-null value is what IsExploded tests; the penetrate path in BallMoveUpdate clears it so
    /// the ball can keep going.
    /// </summary>
    private FieldPoint _explodePoint;
    /// <summary>
    /// When set, the next whole-cell step consumes progress without moving, used after a warp or a
    /// bounce that left the direction unchanged.
    /// </summary>
    private bool _skipNextMove;

    /// <summary>
    /// Number of energy or range effects still flying; the explosion coroutine and the energy bonus
    /// both wait for this to reach zero.
    /// </summary>
    private int _energyEffectNum;

    private float _waitActionFinished;
    private float _waitActionWarp;
    private float _waitActionMove;
    private int _waitActionEnergyBonus;
    private bool _waitActionExplode;

    /// <summary>
    /// Seconds counted by HitCheckTimeUpdate; below VALID_COMBO_TIME hits reset it, above it the
    /// ball decelerates over DECELERATE_TIME.
    /// </summary>
    private float hitCheckTime;
    private bool _onBlowOff;

    // 速度
    private float curMoveSpeed = BASE_MOVE_SPEED;
    private float curRotateSpeed = BASE_ROTATE_SPEED;
    /// <summary>
    /// Speeds reached at the last boost; deceleration scales down from these rather than from the
    /// current values.
    /// </summary>
    private float maxMoveSpeed = BASE_MOVE_SPEED;
    private float maxRotateSpeed = BASE_ROTATE_SPEED;
    // 発射点ずらし（発射誤差）
    private Vector2 ballDeviation = new Vector2(0, 0);

    public Field field {
        get { return _field; }
    }

    public int comboNum {
        get { return _comboNum; }
    }

    public int range {
        get { return _range; }
    }

    public int damageRate {
        get { return _damageRate; }
    }

    public int energyEffectNum {
        get { return _energyEffectNum; }
        set { _energyEffectNum = value; }
    }

    public FieldPoint fieldPoint {
        get { return _ballPos; }
        set { _ballPos = value; }
    }

    public Direction ballDirection {
        get { return _ballDir; }
        set { _ballDir = value; }
    }

    public float ballSpeed {
        get { return curMoveSpeed; }
    }

    /// <summary>
    /// Creates the bomb visual as a child and caches its Scaler (spun each frame), CenterLine
    /// (shown while moving) and Charge particles (played while held).
    /// </summary>
    void Awake()
	{
		var bombPrefab = BattlePrefabCache.Get(BattlePrefab.ALICE_BOMB);

        // ボール生成
        GameObject bomb = Instantiate(bombPrefab, transform.position, Quaternion.identity);
        bomb.transform.parent = transform;
        bomb.transform.localScale = Vector3.one;
        scaler = bomb.transform.FindChild("Scaler");
        centerLineEffect = scaler.FindChild("CenterLine").gameObject;
        chargeEffect = bomb.transform.FindChild("Charge").GetComponent<ParticleSystem>();
        centerLineEffect.SetActive(false);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="field"></param>
    public void Initialize(Field field, int x, int y) {
        // Sets the start cell, which is also the first fallback stop point, and shows the field's
        // base damage rate in the combo display.
        _field = field;
        _ballPos = new FieldPoint(x, y);
        _lastValidPos = _ballPos;

        _damageRate = field.baseDamageRate;
        field.comboInfo.UpdateDamageRate(_damageRate);
    }

    /// <summary>
    /// The shot ends on explosion, on reaching the combo cap, or when the timer is past
    /// VALID_COMBO_TIME and BallMoveUpdate has set the speed to exactly zero.
    /// </summary>
    bool IsEndAction() {
        if (IsExploded()) return true;
        if (_comboNum >= MAX_COMBO)	return true;
        if (hitCheckTime > VALID_COMBO_TIME && curMoveSpeed == 0f) return true;
        return false;
    }

    /// <summary>
    /// ブロックイベントを実行
    /// </summary>
    /// <returns>ブロックに当たった場合はtrue。パネルに当たらなかった場合は<c>false</c>.</returns>
    bool BlockHitAction(FieldPoint point) {
        // Runs hit logic on every live block at the cell, skipping those transparent for the
        // current direction; the result is true only when a turn-right block was hit.
        bool turned = false;
        var blockList = field.fieldObjects.GetFieldBlockList(point.x, point.y);
        BlockBase[] uniqueBlockList = blockList.ToArray();
        foreach (var block in uniqueBlockList) {
            if (block == null) continue;
            if (block.IsBroken()) continue;
            if (block.IsTransparentBlock(point, _ballDir)) continue;

            block.HitAction(this);
            // Explosion acts only once, so later ignition blocks in the same shot do nothing.
            if (block.IsIgnitionBlock()) {
                Explosion(point);
            }

            if (block.IsTurnRightBlock()) {
                turned = true;
            }
            if (block.IsBroken()) {
                block.BreakAction(this);
            }
            // Hitting any non-immortal block restarts the stop timer, but only while it is still
            // below VALID_COMBO_TIME.
            if (!block.IsBlockImmortal()) {
                ResetHitCheckTime();
            }
        }

        return turned;
    }

    /// <summary>
    /// 移動可能になるまでのウェイトを設定
    /// </summary>
    /// <param name="waitTime"></param>
    public void SetWaitAction(float waitTime) {
        // Keeps the longest requested wait: with 0.5 pending, a request of 0.3 leaves 0.5.
        if (_waitActionMove < waitTime) {
            _waitActionMove = waitTime;
        }
    }

    public void SetWaitActionForEnergyBonus(int bonusRate) {
        // Percentages add up until Update pays them out; with combo 25 and rates 10 and 10, the
        // bonus is 25*20/100 = 5.
        _waitActionEnergyBonus += bonusRate;
    }

    /// <summary>
    /// ワープ開始演出
    /// </summary>
    /// <param name="point"></param>
    public void StartWarpEffect(FieldPoint point, SeDefine seDefine) {
        // Places the ball on the target cell at once and blocks movement for one cell's travel
        // time, e.g. 1/20 = 0.05 s at base speed.
        _ballPos = point;
        _waitActionWarp = 1f / curMoveSpeed;
        centerLineEffect.SetActive(false);
        seDefine.Play();

    }

    /// <summary>
    /// アイテムの判定を行う
    /// </summary>
    public void CheckFieldItems() {
        // Applies floor items at the current cell, letting them change the direction.
        _ballDir = ThroughAction(_ballPos, _ballDir);
    }

    /// <summary>
    /// Each live block gets the direction left by the previous one, so stacked items chain their
    /// turns in list order; a block broken by its through action also runs BreakAction.
    /// </summary>
    Direction ThroughAction(FieldPoint point, Direction dir) {
        var blockList = field.fieldObjects.GetFieldBlockList(point.x, point.y);
        BlockBase[] uniqueBlockList = blockList.ToArray();
        foreach (var block in uniqueBlockList) {
            if (block == null) continue;
            if (block.IsBroken()) continue;

            dir = block.DirOnThrough(dir);
            block.ThroughAction(this);
            if (block.IsBroken()) {
                block.BreakAction(this);
            }
        }
        return dir;
    }

    /// <summary>
    /// Chains each live block's DirOnRotate without calling any block actions.
    /// </summary>
    Direction RotateAction(FieldPoint point, Direction dir) {
        var blockList = field.fieldObjects.GetFieldBlockList(point.x, point.y);
        BlockBase[] uniqueBlockList = blockList.ToArray();
        foreach (var block in uniqueBlockList) {
            if (block == null) continue;
            if (block.IsBroken()) continue;

            dir = block.DirOnRotate(dir);
        }
        return dir;
    }

    // 停止までにかかる時間をチェックする
    // 指定の時間になったら跳ね返りが有っても停止させる
    bool HitCheckTimeUpdate(float delta) {
        // The timer stays idle until there have been more than CHECK_TIME_START_BOUNDS direction
        // changes; once it is positive it keeps running whatever the count. Returns whether it
        // advanced.
        if (_dirChangeNum <= CHECK_TIME_START_BOUNDS && hitCheckTime <= 0) {
            return false;
        }

        hitCheckTime += delta;
        return true;
    }

    void ResetHitCheckTime() {
        // Once the timer is past VALID_COMBO_TIME, hits can no longer reset it, so deceleration
        // cannot be undone.
        if (hitCheckTime < VALID_COMBO_TIME) {
            hitCheckTime = 0f;
        }
    }

    public void EmergencyStop() {
        // Jumps the timer to 3.75 s, halfway into deceleration: rate (3.75-3)/1.5 = 0.5 gives a
        // speed factor of sin(pi/4), about 0.71.
        if (hitCheckTime < VALID_COMBO_TIME) {
            hitCheckTime = VALID_COMBO_TIME + DECELERATE_TIME - 0.75f;
        }
    }

    /// <summary>
    /// 現在位置の更新を行う。
    /// </summary>
    void UpdateCurrentPosition() {
        // Negative progress from BOUND_STOP is clamped to 0, holding the ball on its cell during
        // the bounce pause.
        float step = Mathf.Max(progress, 0f);
        // ワープなどの処理の為で移動を行わなかった時は、
        // 現在位置を変化さえないようにする
        if (_skipNextMove) {
            step = 0;
        }

        FieldPoint nextPos = FieldCalc.CalcNextPosition(_ballPos, _ballDir);

        Vector3 curPoint = field.setting.GetGridPosition(_ballPos.x, _ballPos.y) + (Vector3)ballDeviation * 0;
        Vector3 nextPoint = field.setting.GetGridPosition(nextPos.x, nextPos.y) + (Vector3)ballDeviation * 0;
        // Linear blend between the two cell centres, e.g. step 0.25 is a quarter of the way to the
        // next cell.
        transform.position = curPoint * (1 - step) + nextPoint * step;
    }

    public bool IsWaitingAny() {
        return _waitActionExplode
            || _waitActionMove > 0
            || _waitActionWarp > 0
            || _waitActionEnergyBonus > 0
            || _waitActionFinished > 0;
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update() {
        // Spin always animates, then at most one wait is handled per frame, in the order explode,
        // move, energy bonus, warp, finished; only without waits does the ball move.
        float delta = Time.deltaTime;
        // 回転アニメーション
        scaler.Rotate(new Vector3(0, 0, -curRotateSpeed * delta));

        if (_waitActionExplode) {
            return;
        }

        if (_waitActionMove > 0) {
            _waitActionMove -= delta;
            return;
        }

        // エナジーボーナス処理
        if (_waitActionEnergyBonus > 0) {
            // The bonus waits until every flying effect has landed, so it uses the final combo.
            if (_energyEffectNum > 0) {
                return;
            }
            int bonus = (comboNum * _waitActionEnergyBonus / 100);
            AddEnergyWithEffect(bonus, transform);
            _field.fieldEffects.AddBonusEnergyEffect(transform.position, bonus);
            _waitActionEnergyBonus = 0;
        }

        if (_waitActionWarp > 0) {
            _waitActionWarp -= delta;
            // The stop timer keeps running during a warp.
            HitCheckTimeUpdate(delta);
            if (_waitActionWarp <= 0) {
                // ワープ終了時にボール位置を再度命令
                UpdateCurrentPosition();
                centerLineEffect.SetActive(true);
            }
            return;
        }

        if (_waitActionFinished > 0) {
            _waitActionFinished -= delta;
            // Destroy takes effect at the end of the frame, so NextTurn still runs with this
            // ball's last stop point and direction.
            if (_waitActionFinished <= 0) {
                _field.comboInfo.Reset();
                Destroy(gameObject);
                _field.NextTurn(_lastValidPos, _ballDir);
            }
            return;
        }
        
        // 停止していない
        if (_ballDir != Direction.NONE) {
            // 移動
            BallMoveUpdate(delta);
        }

        // 画面上のボールの位置を更新
        UpdateCurrentPosition();

        // If the ball stopped without exploding it explodes here; the 0.5 s finish wait only
        // counts down after the explode and move waits from the coroutine have cleared.
        if (IsEndAction()) {
            // 爆発していなければ爆発させる
            if (!IsExploded()) {
                Explosion(fieldPoint);
            }
            _waitActionFinished = 0.5f;
        }
    }

    void BallMoveUpdate(float deltaTime) {
        float colHeight = _field.setting.GetLineHeight();
        float rowWidth = _field.setting.GetLineWidth();

        HitCheckTimeUpdate(deltaTime);

        // Progress is in cells: at speed 20 and deltaTime 0.1 it grows by 2, giving up to two cell
        // steps this frame.
        progress += curMoveSpeed * deltaTime;

        int initComboNum = comboNum;
        int initRange = range;
        int initDamageRate = damageRate;

        int bounceCount = 0;
        // Each pass takes one cell step; bounceCount counts these steps, not bounces.
        while (progress > 1)
        {
            bounceCount++;
            progress -= 1;
            // 最終的に進行方向が変化したか判定するための方向履歴
            Direction lastDir = _ballDir;
            if (_skipNextMove)
            {
                _skipNextMove = false;
            }
            else
            {
                // 移動
                _ballPos = FieldCalc.CalcNextPosition(_ballPos, _ballDir);
                _ballDir = ThroughAction(_ballPos, _ballDir);

                // Only cells the field accepts as stop points update the fallback position.
                if (_field.IsEnableStopPoint(_ballPos))
                {
                    _lastValidPos = _ballPos;
                }
            }

            // ワープ演出中ならループを中断
            if (_waitActionWarp > 0)
            {
                _skipNextMove = true;
                break;
            }

            // 跳ね返りフラグ
            bool boundFlag = false;

            // 一つ先のパネルの判定を行う
            FieldPoint next = FieldCalc.CalcNextPosition(_ballPos, _ballDir);
            // Keeps bouncing while the cell ahead is blocked, since a new direction may also face
            // a wall.
            while (!_field.IsTransparent(next, _ballDir))
            {
                // フィールドに跳ね返り 
                // ブロックに跳ね返り
                Direction prevDir = _ballDir;

                switch (_ballDir)
                {
                    default: break;
                    case Direction.TOP:
                        {
                            ballDeviation.y = colHeight;
                        } break;
                    case Direction.RIGHT:
                        {
                            ballDeviation.x = rowWidth;
                        } break;
                    case Direction.BOTTOM:
                        {
                            ballDeviation.y = -colHeight;
                        } break;
                    case Direction.LEFT:
                        {
                            ballDeviation.x = -rowWidth;
                        } break;
                }

                // turn is true when a turn-right block was hit, which CalcNextDirection uses to
                // pick the new direction.
                bool turn = BlockHitAction(next);
                if (IsExploded())
                {
                    // Exploding drops all remaining progress. With penetrate left and no
                    // DetonatorFloor gimmick at that cell, one penetrate is used, the explosion
                    // mark is cleared and the ball carries on in the same direction; on a
                    // DetonatorFloor cell penetrate is cleared instead and the explosion stays.
                    progress = 0;
                    if (_penetrate > 0) {
                        // ワザマエ貫通「かなてこ」処理用
                        // 踏んだ瞬間はスキップ、その次からは、爆発が消える。
                        bool hasGimmick = _field.fieldObjects.HasGimmick<BattleGimmick.DetonatorFloor>(next.x, next.y);
                        if (!hasGimmick) {
                            _penetrate--;
                            _explodePoint = null;
                            break;
                        } else {
                            _penetrate = 0;
                        }
                    }
                }
                if (IsEndAction())
                {
                    break;
                }
                _ballDir = FieldCalc.CalcNextDirection(_ballDir, turn);

                // Blocks on the ball's own cell may rotate the new direction further.
                _ballDir = RotateAction(_ballPos, _ballDir);

                // 新たな進行方向に向け、さらに次の判定を行う
                next = FieldCalc.CalcNextPosition(_ballPos, _ballDir);

                // Combo counts bounces only under the COMBO rule.
                if (BattleSetting.battleRule == BattleSetting.BattleRule.COMBO)
                    AddComboNum(1);

                boundFlag = true;

                // 対象外ブロックにあたった場合など進行方向が不変の場合
                // パネル移動せず演出のみ実行する
                var spark = BattlePrefabCache.Get(BattlePrefab.SPARK);
                float prevAngle = FieldCalc.GetDirectionAngle(prevDir);
                Vector3 effectPosition = field.setting.GetGridPosition(_ballPos.x, _ballPos.y, 0.3f) + (Vector3)ballDeviation * FRICTION_RADIUS;
                Quaternion quaternion = Quaternion.Euler(0, 0, prevAngle);
                Instantiate(spark, effectPosition, quaternion);

                // If bouncing ends in the direction held at the start of this cell step, the ball
                // does not move next step and only the spark plays.
                if (lastDir == _ballDir)
                {
                    _skipNextMove = true;
                    _dirChangeNum++;
                    break;
                }
            }

            if (lastDir != _ballDir)
            {
                _dirChangeNum++;
            }

            // 跳ね返った場合
            if (boundFlag) {
                SeDefine.REFLECTION.Play();
                // Example: progress 0.3 becomes -2.2; at speed 21 it takes about 0.15 s to pass 1
                // again.
                progress -= BOUND_STOP;
                // Speed only rises before deceleration and on bounces that changed direction, and
                // is capped at MAX_MOVE_SPEED and MAX_ROTATE_SPEED.
                if (hitCheckTime < VALID_COMBO_TIME) {
                    if (!_skipNextMove) {
                        curMoveSpeed += 1;
                        curMoveSpeed *= BOOST_MOVE_MUL;
                        curMoveSpeed = Mathf.Min(curMoveSpeed, MAX_MOVE_SPEED);
                        maxMoveSpeed = curMoveSpeed;

                        curRotateSpeed += BOOST_ROTATE_ADD;
                        curRotateSpeed *= BOOST_ROTATE_MUL;
                        curRotateSpeed = Mathf.Min(curRotateSpeed, MAX_ROTATE_SPEED);
                        maxRotateSpeed = curRotateSpeed;
                    }
                }
            }

            if (IsEndAction()) {
                break;
            }
        }

        // 変化を更新を通知する
        if (initComboNum != _comboNum) {
            _field.comboInfo.UpdateComboCount(_comboNum);
        }
        if (initRange != range) {
            _field.comboInfo.UpdateRange(_range);
        }
        if (initDamageRate != _damageRate) {
            _field.comboInfo.UpdateDamageRate(_damageRate);
        }

        // 減速率
        float deceleRate = Mathf.Max(0, Mathf.Min((hitCheckTime - VALID_COMBO_TIME) / DECELERATE_TIME, 1f));

        // ビューの停止判定、時間によって停止させる
        if (hitCheckTime > VALID_COMBO_TIME) {
            // 停止予定が怪しいフィールドのみ減速を中断させる
            FieldPoint baseNext = FieldCalc.CalcNextPosition(_ballPos, _ballDir);
            // When the cell ahead holds a block the field marks as disable-stop, the timer is held
            // back and the rate is raised to at least 0.5.
            bool disableStop = _field.fieldObjects.HasDisableStopBlock(baseNext.x, baseNext.y);
            if (disableStop) {
                hitCheckTime = Mathf.Max(hitCheckTime - deltaTime, VALID_COMBO_TIME);
                deceleRate = Mathf.Max(deceleRate, 0.5f);
            }
            // Ease-out curve: rate 0 keeps full speed, 0.5 gives about 0.71, 1 gives 0.
            float moveRate = Mathf.Sin(Mathf.PI / 2f * (1 - deceleRate));
            curMoveSpeed = maxMoveSpeed * moveRate;
            curRotateSpeed = maxRotateSpeed * moveRate + BASE_ROTATE_SPEED;

            // 跳ね返りが無かったらだいたい弾が止まるので速度下限
            if (curMoveSpeed <= 0 && bounceCount == 0 && progress > 0) {
                curMoveSpeed = 1;
            }
        }
    }

    bool Explosion(FieldPoint point) {
        // Returns false without effect once exploded; otherwise marks the cell and starts the
        // coroutine.
        if (IsExploded()) {
            return false;
        }
        _explodePoint = point;
        StartCoroutine(StartExplode(_explodePoint));
        return true;
    }

    IEnumerator StartExplode(FieldPoint point) {
        // Set before the first yield, so Update stops moving the ball at once.
        _waitActionExplode = true;

        while (_energyEffectNum > 0) {
            yield return null;
        }

        int combo = comboNum;
        // Integer math: combo 12 with damage rate 50 gives 12*150/100 = 18.
        int damage = (comboNum * (100 + damageRate)) / 100;
        int range = _range;
        // The damage result is shown, with its sound 0.6 s in, only when both damage and damage
        // rate are positive.
        if (damage > 0 && _damageRate > 0) {
            var effTime = _field.comboInfo.ShowResult(damage);
            yield return new WaitForSeconds(0.6f);
            SeDefine.DAMAGE_FIX.Play();
            yield return new WaitForSeconds(effTime - 0.6f);
        }

        // Under COMBO, combo 10 adds 1 to the local range and combo 30 adds 2 more; under ENERGY
        // the type follows damage or existing range. _range itself is unchanged.
        ExplodeType exploded = ExplodeType.EXPLODE1;
        if (BattleSetting.battleRule == BattleSetting.BattleRule.COMBO) {
            if (combo >= 1) {
                exploded = ExplodeType.EXPLODE2;
            }
            if (combo >= 10) {
                range += 1;
                exploded = ExplodeType.EXPLODE3;
            }
            if (combo >= 30) {
                range += 2;
                exploded = ExplodeType.EXPLODE4;
            }
        }
        if (BattleSetting.battleRule == BattleSetting.BattleRule.ENERGY) {
            if (combo >= 1) {
                exploded = ExplodeType.EXPLODE2;
            }
            if (damage >= 20 || range > 0) {
                exploded = ExplodeType.EXPLODE3;
            } 
            if (damage >= 50) {
                exploded = ExplodeType.EXPLODE4;
            }
        }
        var effect = FieldDamageEffect.Create(exploded);
        // Plain assignment, so it replaces any longer move wait already set.
        _waitActionMove = effect.waitActionTime;
        
        _field.FieldDamage(point, range, damage, false, effect);

        int score = _field.battleScore.UpdateMaxCombo(comboNum);
        if (score > 0) {
            _field.fieldEffects.AddScoreEffect(transform.position, score);
            _field.UpdateScore();
        }

        // エナジーバトル専用
        if (BattleSetting.battleRule == BattleSetting.BattleRule.ENERGY) {
            List<int> energyList = new List<int>();
            
            // Energy payout example: combo 35 gives 5 for the first 20, leaving 15; 15/3 = 5
            // capped to 4, leaving (15-12)/2 = 1, so the list is [5, 4]. Combo 14 gives [4]; combo
            // 5 gives nothing.
            int calcNum = combo;
            if (calcNum >= 20) {
                calcNum -= 20;
                energyList.Add(5);
            }
            while (calcNum > 0) {
                const int ENERGY_RATE = 3;
                if (calcNum < ENERGY_RATE*2) {
                    break;
                }
                int energy = Mathf.Min(calcNum/ENERGY_RATE, 4);
                energyList.Add(energy);
                calcNum = (calcNum - (energy*ENERGY_RATE))/2;
            }

            if (energyList.Count > 0) {
                float jumpWait = effect.mainSeDelay;
                _field.AddRandomFieldEnergyWithJump(fieldPoint, jumpWait, energyList.ToArray());
            }
        }

        // Clearing the flag lets Update continue with the move wait set above.
        _waitActionExplode = false;
    }

    public bool IsExploded() {
        return _explodePoint != null;
    }

    void AddComboNum(int addNum) {
        _comboNum += addNum;
    }

    void AddRange(int addNum) {
        _range += addNum;
    }

    public void AddDamageRate(int addNum) {
        _damageRate += addNum;
        // The damage rate never goes below zero, so a zero rate suppresses the result display in
        // StartExplode.
        _damageRate = Mathf.Max(0, _damageRate);
    }

    public void AddPenetrate(int addNum) {
        _penetrate += addNum;
    }

    /// <summary>
    /// A ball is active once StartAction has given it a direction other than NONE.
    /// </summary>
    public bool IsActive() {
        return _ballDir != Direction.NONE;
    }

    /// <summary>
    /// Holding speeds up the spin and plays the charge particles; releasing restores the base spin.
    /// </summary>
    public void SetHold(bool hold) {
        if (hold) {
            curRotateSpeed = HOLD_ROTATE_SPEED;
            chargeEffect.Play();
        } else {
            curRotateSpeed = BASE_ROTATE_SPEED;
            chargeEffect.Stop();
        }
    }

    /// <summary>
    /// 移動開始
    /// </summary>
    public bool StartAction(Direction dir) {
        // Refuses if already moving or if the first cell in that direction is blocked; otherwise
        // the stop timer is restarted.
        if (IsActive()) {
            return false;
        }
        FieldPoint next = FieldCalc.CalcNextPosition(_ballPos, dir);
        if (!_field.IsTransparent(next, dir)) {
            return false;
        }
        _ballDir = dir;
        hitCheckTime = 0f;

        centerLineEffect.SetActive(true);

        return true;
    }

    /// <summary>
    /// 軌道予測計算
    /// 予測のみでオブジェクトを作成しないのでリリース直前までは使用不可
    /// </summary>
    /// <param name="dir"></param>
    /// <param name="bounds"></param>
    /// <returns></returns>
    public List<PointAndDir> CalcPrediction(Direction dir, int bounds) {

        // Simulates the path from the current cell without moving the ball, calling only the
        // blocks' simulate hooks. bounds counts steps where a floor item turned the ball or a wall
        // was hit. It ends early at a warp floor, an ignition block, a bounce that keeps the
        // direction, or when the next position equals the current one.
        List<PointAndDir> pathList = new List<PointAndDir>();

        FieldPoint pos = _ballPos;
        pathList.Add(new PointAndDir(pos, dir));
        int fromWall = 0;

        // 必要跳ね返り
        while (bounds > fromWall) {

            bool portalFlag = false;
            // Floor items are skipped for the start cell, matching the real ball, which only runs
            // through actions after moving.
            if (pathList.Count > 1) {

                // 地面のアイテムのチェック
                var blockList = field.fieldObjects.GetFieldBlockList(pos.x, pos.y);
                foreach (var block in blockList) {
                    if (block == null) continue;

                    // ワープ床の場合はそこで予測を終了する。
                    if (block is GimmickBlock) {
                        var gimmickBlock = (GimmickBlock)block;
                        if (gimmickBlock.IsBlock<BattleGimmick.WarpFloor>()) {
                            pathList.Add(new PointAndDir(pos, dir));
                            return pathList;
                        }
                    }
                    // 地面のアイテムの方向転換
                    Direction turnDir = block.DirOnThrough(dir);

                    // 方向転換がなければループスルー以外のアイテムは無視
                    if (turnDir != dir) {
                        portalFlag = true;
                    }
                    dir = turnDir;

                    block.ThroughSimulate(this);
                }
            }

            FieldPoint nextPos = FieldCalc.CalcNextPosition(pos, dir);

            // ループ判定
            if (nextPos == pos) {
                break;
            }

            // 進行方向にパレードブロックあるか
            Direction nextDir = dir;

            while (!_field.IsTransparent(nextPos, nextDir)) {
                
                portalFlag = true;

                bool turn = false;
                var blockList = field.fieldObjects.GetFieldBlockList(nextPos.x, nextPos.y);
                foreach (var block in blockList) {
                    if (block == null) continue;

                    // ジバク爆弾なら反射検知終了
                    if (block.IsIgnitionBlock()) {
                        // The ignition block's cell is the last point, since the real ball
                        // explodes there.
                        pathList.Add(new PointAndDir(nextPos, nextDir));
                        return pathList;
                    }
                    // 方向転換ブロックなら右に向ける
                    if (block.IsTurnRightBlock()) {
                        turn = true;
                    }

                    block.HitSimulate(this);
                }
                nextDir = FieldCalc.CalcNextDirection(nextDir, turn);
                nextDir = RotateAction(pos, nextDir);

                // 方向変換したので次の位置（ブロック）を取得
                nextPos = FieldCalc.CalcNextPosition(pos, nextDir);

                // 予測地点として設定
                pathList.Add(new PointAndDir(pos, nextDir));

                // 停止時、停止予定点を予測点に設定
                if (nextDir == dir) {
                    return pathList;
                }
            }

            if (portalFlag) {
                fromWall++;
            }
            dir = nextDir;
            pos = nextPos;

            // 進行方向のマス移動
            pathList.Add(new PointAndDir(nextPos, nextDir));
        }

        return pathList;
    }

    /// <summary>
    /// 指定したブロックから指定した方向に移動できるか
    /// </summary>
    /// <returns><c>true</c>, if ball blow off was checked, <c>false</c> otherwise.</returns>
    bool CheckBallBlowOffToNext(FieldPoint pos, Direction dir) {
        // Blow-off may continue only into a transparent cell without a disable-stop block.
        FieldPoint next = FieldCalc.CalcNextPosition(pos, dir);

        if (!_field.IsTransparent(next, dir)) {
            return false;
        }
        // 止まってしまうブロック
        if (_field.fieldObjects.HasDisableStopBlock(next.x, next.y)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// シーリングファン
    /// スタート
    /// コールバックで結果を受け取る
    /// </summary>
    /// <param name="dir">Dir.</param>
    public Func<bool>  DoBlowOff(Direction dir, float delayTime= 0.8f) {
        // Returns null if a blow-off is already running or the first cell is not open. Otherwise
        // it returns a check that stays true until the coroutine finishes; the coroutine sets the
        // flag before its first yield.
        if (_onBlowOff) {
            return null;
        }
        if (!CheckBallBlowOffToNext(_ballPos, dir)) {
            return null;
        }
        StartCoroutine(BlowOffCoroutine(dir, delayTime));
        return () => {
            return _onBlowOff;
        };
    }

    /// <summary>
    /// シーリングファン
    /// エフェクト演出
    /// </summary>
    /// <returns>The blow off coroutine.</returns>
    /// <param name="dir">Dir.</param>
    public IEnumerator BlowOffCoroutine (Direction dir, float delayTime) {
        // After the delay, moves one cell per 0.08 s, applying floor items that may turn it, and
        // stops before the first cell that is not open. Then it sets the cell and clears energy
        // and items there.
        _onBlowOff = true;
        yield return new WaitForSeconds(delayTime);
        FieldPoint lastPoint = _ballPos;
        while (true) {
            // 次に進んでブロック取得
            FieldPoint nextPoint = FieldCalc.CalcNextPosition (lastPoint, dir);
			Vector3 moveTo = _field.setting.GetGridPosition(nextPoint);
			MoveTo.Animate (gameObject, 0.08f, moveTo);

            // 移動時間の間を待つ
            yield return new WaitForSeconds(0.08f);

            dir = ThroughAction(nextPoint, dir);
            lastPoint = nextPoint;
			if (!CheckBallBlowOffToNext(nextPoint, dir)) {
				break;
			}
        }
        fieldPoint = lastPoint;
        _field.RemoveFieldEnergyAndItem(lastPoint);
        _onBlowOff = false;
    }

    /// <summary>
    /// The effect flies to the combo text; only on arrival is the value added to the combo, with a
    /// sound chosen by the new combo capped at index 39.
    /// </summary>
    public void AddEnergyWithEffect(int value, Transform origin) {
        Vector3 posOnBoard = _field.comboInfo.comboText.transform.position;
        Vector3 posOnDepth = TransformCalc.CalcTargetDepthPosition(posOnBoard, 0);
        
        AddEnergyEffect(origin, posOnDepth, BattlePrefab.ADD_ENERGY_EFFECT,
                        () => {
                            AddComboNum(value);
                            _field.comboInfo.UpdateComboCount(_comboNum);
                            if (_comboNum > 0) {
                                int sNum = Mathf.Min(_comboNum, 39);
                                SeDefine.ADD_ENERGY[sNum].Play();
                            }
                        });
    }

    /// <summary>
    /// Same flight as the energy effect but toward the range text, adding to range on arrival.
    /// </summary>
    public void AddRangeWithEffect(int value, Transform origin) {
        Vector3 posOnBoard = _field.comboInfo.rangeText.transform.position;
        Vector3 posOnDepth = TransformCalc.CalcTargetDepthPosition(posOnBoard, 0);

        AddEnergyEffect(origin, posOnDepth, BattlePrefab.ADD_RANGE_EFFECT,
                        () => {
                            AddRange(value);
                            _field.comboInfo.UpdateRange(_range);
                        });
    }


    void AddEnergyEffect(Transform origin, 
                            Vector3 posTo, 
                            BattlePrefab preDef, 
                            Action callFunc) 
    {
        // Counted up here and down only after the animation finishes, so waiters see effects until
        // they are destroyed.
        _energyEffectNum++;

        // Random jump offset of up to cols*0.2 per axis, e.g. ±1.4 with 7 columns.
        float rndRate = _field.setting.cols*0.2f;
        Vector3 rndPoint = new Vector3 ();
        rndPoint.x = RandomUtils.RandomBetween (-rndRate, rndRate);
        rndPoint.y = RandomUtils.RandomBetween (-rndRate, rndRate);
        rndPoint.z = RandomUtils.RandomBetween (-rndRate, rndRate);

        var effectPrefab = BattlePrefabCache.Get(preDef);
        GameObject effect= Instantiate(effectPrefab, origin.position, Quaternion.identity);
        AnimeController anim = AnimeController.Get (effect);
        // Sequence: 0.8 s eased jump, arrival callback, 0.2 s pause, then the counter drops and
        // the effect is destroyed.
        var jumpTo = EaseOut.Create (JumpTo.Create (0.8f, posTo, rndPoint));
        anim.Add(jumpTo);
        anim.Add(CallFunc.Create(callFunc));
        anim.Add(DelayTime.Create (0.2f));
        anim.Add (CallFunc.Create (() => {
            _energyEffectNum--;
            Destroy (effect);
        }));

    }
}
