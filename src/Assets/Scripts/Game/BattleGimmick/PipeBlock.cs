/*
 * Pipe gimmick that steers balls. Both passage and the outgoing direction depend on the difference
 * between the pipe's facing and the ball's direction, from FieldCalc.CalcDiffAngle. A PIPE_I pipe
 * is transparent at difference 1 or 3, and a PIPE_L pipe at 2 or 3. Rotate holds the turning rules
 * shared by DirOnRotate and DirOnThrough, and the pipe reports IsDisableStop as true.
 */
namespace BattleGimmick
{
    /// <summary>
    /// パイプブロック.
    /// </summary>
    public class PipeBlock : GimmickActionBase
    {
        /// <summary>移動停止無効かチェック.</summary>
        public override bool IsDisableStop() { return true; }
        /// <summary>イグニッション有効チェック.</summary>
        public override bool IsEnableIgnition() { return false; }

        /// <summary>
        /// 貫通有効チェック.
        /// </summary>
        /// <param name="ballDir">ボールの進行方向.</param>
        public override bool IsEnableTransparent(Direction ballDir)
        {
            var pipeDir = _block.dir;
            if (pipeDir == Direction.NONE)
            {
                // A pipe with no facing is solid to balls from every direction.
                return false;
            }

            var type = _block.gimmickData.mGimmick.gimmickType;
            if (type == GimmickType.PIPE_I)
            {
                int diffAngle = FieldCalc.CalcDiffAngle(pipeDir, ballDir);
                return diffAngle == 1 || diffAngle == 3;
            }
            else if (type == GimmickType.PIPE_L)
            {
                int diffAngle = FieldCalc.CalcDiffAngle(pipeDir, ballDir);
                return diffAngle == 2 || diffAngle == 3;
            }

            // Any gimmick type other than PIPE_I or PIPE_L is never transparent here.
            return false;
        }
        /// <summary>ブロック属性取得.</summary>
        public override BlockBase.BlockAttribute GetBlockAttribute() { return BlockBase.BlockAttribute.AIR; }

        // 軌跡計算
        private Direction Rotate(Direction ballDir, bool onRotate)
        {
            var pipeDir = _block.dir;
            if (pipeDir == Direction.NONE)
            {
                return ballDir;
            }

            var type = _block.gimmickData.mGimmick.gimmickType;
            if (type == GimmickType.PIPE_I)
            {
                int diffAngle = FieldCalc.CalcDiffAngle(pipeDir, ballDir);
                if (diffAngle == 1 || diffAngle == 3)
                {
                    return ballDir;
                }
                // At any other difference, a straight pipe does not let the ball through; it turns
                // it with CalcNextDirection(ballDir, false).
                return FieldCalc.CalcNextDirection(ballDir, false);
            }
            else if (type == GimmickType.PIPE_L)
            {
                int diffAngle = FieldCalc.CalcDiffAngle(pipeDir, ballDir);
                if (onRotate)
                {
                    // 回転時は反射は有り
                    if (diffAngle == 2 || diffAngle == 3)
                    {
                        // During rotation, an L pipe reverses the ball at difference 2 or 3, the
                        // same differences that make it transparent; at any other difference the
                        // direction is kept.
                        return FieldCalc.CalcReverseDirection(ballDir); 
                    }
                    return ballDir; 
                }
                else
                {
                    // When passing through, difference 2 turns the ball with
                    // CalcNextDirection(ballDir, false) and difference 3 with
                    // CalcNextDirection(ballDir, true); other differences keep the direction.
                    if (diffAngle == 2)
                    {
                        return FieldCalc.CalcNextDirection(ballDir, false);
                    }
                    else if (diffAngle == 3)
                    {
                        return FieldCalc.CalcNextDirection(ballDir, true);
                    }
                    return ballDir;
                }
            }

            // Types other than the two pipe kinds leave the ball's direction as it was.
            return ballDir;
        }
        /// <summary>回転進行方向取得.</summary>
        public override Direction DirOnRotate(Direction ballDir)
        {
            return Rotate(ballDir, true);
        }
        /// <summary>貫通進行方向取得.</summary>
        public override Direction DirOnThrough(Direction ballDir)
        {
            return Rotate(ballDir, false);
        }

        /// <summary>破壊時SE取得.</summary>
        public override SeDefine GetBreakSe() { return SeDefine.OBJECT_BREAK; }
    }

}
