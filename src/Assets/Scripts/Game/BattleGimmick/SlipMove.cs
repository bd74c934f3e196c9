/*
 * Slip-move gimmick: when hit, the block slides instead of taking damage. It travels along the
 * ball's direction across consecutive points that are air-open or hold an unbroken DetonatorFloor.
 * Its slot in the field's object list is moved at once, and it animates to the last reachable
 * point. If the slide ends on a detonator floor, both blocks are offset-destroyed, and the OFFSET
 * break skips the usual animation. If the first point ahead is blocked, the block loses durability
 * instead.
 */
namespace BattleGimmick
{
    /// <summary>
    /// スリップムーブギミック.
    /// </summary>
    public class SlipMove : GimmickActionBase
    {
        /// <summary>イグニッション有効チェック.</summary>
        public override bool IsEnableIgnition() { return false; }
        /// <summary>貫通有効チェック.</summary>
        public override bool IsEnableTransparent(Direction dir) { return false; }
        /// <summary>ブロック属性取得.</summary>
        public override BlockBase.BlockAttribute GetBlockAttribute() { return BlockBase.BlockAttribute.AIR; }

        /// <summary>
        /// ヒット時処理.
        /// </summary>
        /// <param name="ball">ボール.</param>
        /// <param name="skipDamage">ダメージなし.</param>
        public override void OnHit(Ball ball, out bool skipDamage)
        {
            // スリップ移動
            Direction dir = ball.ballDirection;
            // Time per cell is 1 / ballSpeed; for example, speed 4 gives 0.25 per cell.
            float speed = ball.ballSpeed;
            // On success, the ball gets a wait time through SetWaitAction; on failure, the block's
            // durability is decremented instead.
            DoSlipMove(dir, 1f / speed, ball.SetWaitAction, _block.DecDurability);

            // エフェクト
            FieldEffectFunc.AddGimmickHitEffect(_block.gameObject);

            // Damage is skipped even when the slide fails, since the failure path already costs
            // durability.
            skipDamage = true;
        }

        /// <summary>
        /// 破壊アニメーションチェック.
        /// </summary>
        /// <param name="type">破壊分類.</param>
        /// <param name="callback">破壊アニメーション終了コールバック.</param>
        public override bool BreakAnimation(BlockDestroyType type, System.Action callback)
        {
            // スリップ中は破壊アニメーションしない
            if (type == BlockDestroyType.OFFSET)
            {
                // OFFSET destroys signal completion at once and return true; every other destroy
                // type returns false.
                if (callback != null)
                {
                    callback.Invoke();
                }
                return true;
            }
            return false;
        }

        // 1マススリップ移動
        private void DoSlipMove(Direction dir, float timeForMove, System.Action<float> funcSucc, System.Action funcFail)
        {
            // 移動先が空気ブロックか
            var nearPos = _block.field.setting.GetNearFieldPoint(_block);
            var next = FieldCalc.CalcNextPosition(nearPos, dir);
            // If the first point ahead cannot be entered, nothing moves and only funcFail runs.
            if (CheckSlipObject(next) == false)
            {
                if (funcFail != null)
                {
                    funcFail.Invoke();
                }
                return;
            }

            // 現在位置を保持
            var currentPos = _block.transform.position;

            // 直線先を計算
            var offsetFloor = GetOffsetBlock(next);
            // cnt counts the cells travelled, starting at 1 for the first point, which was already
            // checked.
            int cnt = 1;
            var nearestPos = next;
            next = FieldCalc.CalcNextPosition(next, dir);
            while (CheckSlipObject(next))
            {
                // Once a detonator floor has been recorded, the loop stops, so the slide ends on
                // that floor's point. For example, air then detonator then air gives cnt 2 and
                // ends on the detonator.
                if (offsetFloor != null)
                {
                    break;
                }
                offsetFloor = GetOffsetBlock(next);
                cnt++;
                nearestPos = next;
                next = FieldCalc.CalcNextPosition(next, dir);
            }

            // フィールドオブジェクトリストを書き換え
            _block.field.ReplaceFieldObject(_block, nearestPos.x, nearestPos.y);

            // 時間計算
            float t = cnt * (timeForMove);

            // 到達先計算
            var currentDest = currentPos;
            var nearestDest = _block.field.setting.GetGridPosition(nearestPos.x, nearestPos.y);

            // 直線先をセットして移動アニメーション
            _block.transform.position = currentDest;
            // The move animation lasts 2t, while funcSucc receives 0.5t. For example, 3 cells at
            // 0.25 give t = 0.75, a 1.5 animation and a 0.375 wait.
            MoveTo.Animate(_block.gameObject, t * 2f, nearestDest);

            // オフセット爆破
            if (offsetFloor != null)
            {
                // The offset destroy of both the detonator floor and this block is deferred
                // through CallFunc.Animate on this block's game object.
                CallFunc.Animate(_block.gameObject, () =>
                {
                    offsetFloor.block.OffsetDestroy();
                    this._block.OffsetDestroy();
                });
            }

            // 成功時処理コールバック
            if (funcSucc != null)
            {
                funcSucc(t * 0.5f);
            }
        }

        // 着地点チェック
        private bool CheckSlipObject(FieldPoint next)
        {
            // 空気の場合移動可
            if (_block.field.IsAirOpenPoint(next))
            {
                // Air-open points can be entered; otherwise only a point holding an unbroken
                // DetonatorFloor can.
                return true;
            }
            // 引火フロアの場合は移動可
            if (GetOffsetBlock(next) != null)
            {
                return true;
            }
            return false;
        }

        // 引火フロア取得(着地点のみチェック)
        private DetonatorFloor GetOffsetBlock(FieldPoint next)
        {
            // Only gimmick blocks at the point are searched, broken ones are skipped, and the
            // first with a DetonatorFloor action is returned.
            var gimmicks = _block.field.fieldObjects.GetFieldBlockList<GimmickBlock>(next.x, next.y);
            foreach (var gim in gimmicks)
            {
                if (gim == null || gim.IsBroken())
                {
                    continue;
                }
                // 引火フロアが存在する場合
                var detonator = gim.GetGimmickAction<DetonatorFloor>();
                if (detonator != null)
                {
                    return detonator;
                }
            }
            return null;
        }

        /// <summary>破壊時SE取得.</summary>
        public override SeDefine GetBreakSe() { return SeDefine.GLASS_BREAK; }
    }
}
