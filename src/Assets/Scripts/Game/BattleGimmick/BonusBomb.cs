/*
 * Bonus bomb gimmick: an air-attribute block that is never transparent and never ignites. When
 * broken, it force-destroys each unbroken air-attribute block on the points from
 * GetNearPointList(1), skipping itself and any other bonus bomb. It then adds a rest-bomb score
 * through battleScore, shows that score as an effect at its own position, and refreshes the
 * field's score.
 */
using System.Collections.Generic;

namespace BattleGimmick
{
    /// <summary>
    /// ボーナスボムギミック.
    /// </summary>
    public class BonusBomb : GimmickActionBase
    {
        /// <summary>イグニッション有効チェック.</summary>
        public override bool IsEnableIgnition() { return false; }
        /// <summary>貫通有効チェック.</summary>
        public override bool IsEnableTransparent(Direction dir) { return false; }
        /// <summary>ブロック属性取得.</summary>
        public override BlockBase.BlockAttribute GetBlockAttribute() { return BlockBase.BlockAttribute.AIR; }

        /// <summary>
        /// 破壊時処理.
        /// </summary>
        /// <param name="ball">ボール.</param>
        public override void OnBroken(Ball ball)
        {
            // 接触しているブロックを破壊
            var blockLength = 1;
            // A radius of 1 around this block; which points are included is decided by
            // GetNearPointList.
            var pointList = block.GetNearPointList(blockLength);
            foreach (var point in pointList)
            {
                // A point can hold several blocks, so every block listed at each point is
                // examined.
                var blockList = block.field.fieldObjects.GetFieldBlockList(point.x, point.y);
                // 上書き対策でリストをコピーしてから回す
                var copyList = new List<BlockBase>(blockList);
                foreach (var tmpBlock in copyList)
                {
                    // Null entries and this bonus bomb itself are skipped, so the blast only
                    // reaches other blocks.
                    if (tmpBlock == null || tmpBlock == this.block)
                    {
                        continue;
                    }

                    // 破壊済みは対象外
                    if (tmpBlock.IsBroken())
                    {
                        continue;
                    }

                    // 空気ブロック化しないものは対象外
                    if (tmpBlock.IsBlockAttributeAir() == false)
                    {
                        continue;
                    }

                    // ボーナスボムは除外する
                    var tmpGimmick = tmpBlock as GimmickBlock;
                    // Other bonus bombs within range are left standing by this blast.
                    if(tmpGimmick != null && tmpGimmick.IsBlock<BonusBomb>())
                    {
                        continue;
                    }

                    // 強制的に破壊する
                    tmpBlock.ForceDestroy();
                }
            }

            // ボーナスボムの特別処理
            // スコア取得
            int addScore = block.field.battleScore.AddRestBombs(1);

            // エフェクト
            block.field.fieldEffects.AddScoreEffect(block.transform.position, addScore);
            // Refreshing after AddRestBombs keeps the displayed score in step with the value
            // battleScore now holds.
            block.field.UpdateScore();
        }

        /// <summary>
        /// 破壊アニメーションチェック.
        /// </summary>
        /// <param name="type">破壊分類.</param>
        /// <param name="callback">破壊アニメーション終了コールバック.</param>
        public override bool BreakAnimation(BlockDestroyType type, System.Action callback)
        {
            // 通常の破壊アニメーションは無し
            return false;
        }
    }
}
