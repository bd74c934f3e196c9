/*
 * Obstacle gimmick: a solid air block that always takes normal damage on hit. For models whose
 * format starts with "Obstacle2_", each hit also spawns a change-smoke particle. That particle's
 * position moves along the rotated Z axis according to the remaining durability.
 */
namespace BattleGimmick
{
    /// <summary>
    /// ギミック障害物.
    /// </summary>
    public class Obstacle : GimmickActionBase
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
            // エフェクト
            if (block.gimmickData.mGimmick.modelFormat.StartsWith("Obstacle2_"))
            {
                var dur = block.durability;
                // The offset steps with durability: 4 or more gives 1, 2 or 3 gives 0.5, and below
                // 2 gives 0. For example, durability 3 yields 0.5.
                float offsetZ = dur >= 4 ? 1f : dur >= 2 ? 0.5f : 0f;
                // The offset is negated and rotated by OBJECT_QUATERNION_3D before being added to
                // the block's world position.
                var pos = block.transform.position + BattleSetting.OBJECT_QUATERNION_3D * new UnityEngine.Vector3(0f, 0f, -offsetZ);
                FieldEffectFunc.AddFieldEffect(
                    "Particle/ChangeSmoke",
                    block.transform,
                    pos);
            }
            skipDamage = false;
        }


        /// <summary>破壊時SE取得.</summary>
        public override SeDefine GetBreakSe() { return SeDefine.OBJECT_BREAK; }
    }
}
