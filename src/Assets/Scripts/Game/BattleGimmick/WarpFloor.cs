/*
 * Warp plate: when a ball passes through, it picks another WarpFloor with the same groupId
 * anywhere on the ball's field. It then starts the ball's warp effect toward that plate's nearest
 * field point, with the warp sound. If no partner plate exists, nothing happens.
 */
using System.Collections.Generic;

namespace BattleGimmick
{
    /// <summary>
    /// ワーププレート.
    /// </summary>
    public class WarpFloor : GimmickActionBase
    {
        /// <summary>イグニッション有効チェック.</summary>
        public override bool IsEnableIgnition() { return false; }
        /// <summary>貫通有効チェック.</summary>
        public override bool IsEnableTransparent(Direction dir) { return true; }
        /// <summary>ブロック属性取得.</summary>
        public override BlockBase.BlockAttribute GetBlockAttribute() { return BlockBase.BlockAttribute.AIR; }

        /// <summary>
        /// 貫通時処理.
        /// </summary>
        /// <param name="ball">ボール.</param>
        public override void OnThrough(Ball ball)
        {
            FieldPoint pos = GetAnotherWarpFloor(ball);
            // A null result means the group has no other plate, so no warp is started.
            if (pos != null)
            {
                ball.StartWarpEffect(pos, SeDefine.WARP);
            }
        }

        // 行き先探し
        private FieldPoint GetAnotherWarpFloor(Ball ball)
        {
            // 行き先候補取得
            int group = this._block.gimmickData.groupId;
            Field field = ball.field;
            var list = new List<FieldPoint>();
            // Every gimmick block on the field is scanned, not just nearby ones, so partner plates
            // can be anywhere on the map.
            var gimmickList = field.fieldObjects.GetFieldBlockList<GimmickBlock>();
            foreach (var gimmick in gimmickList)
            {
                // Excluding this plate means the ball is never sent back to the plate it entered.
                if (gimmick == null || gimmick == this._block)
                {
                    continue;
                }
                if (gimmick.IsBlock<WarpFloor>() == false)
                {
                    continue;
                }
                // グループが違うので対象外
                if (gimmick.gimmickData.groupId != group)
                {
                    continue;
                }

                // リストに追加
                list.Add(field.setting.GetNearFieldPoint(gimmick));
            }

            // リストからランダムで選択
            if (list.Count > 0)
            {
                // The destination is picked from the candidate list by RandomUtils.NextValue; the
                // list holds one point per partner plate.
                return RandomUtils.NextValue(list);
            }

            return null;
        }
    }
}
