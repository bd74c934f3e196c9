/*
 * Enemy spawner gimmick: a non-transparent, non-ignitable air block that breaks with a glass
 * sound. Its per-turn effect list asks for one enemy, identified by the master gimmick's targetId,
 * to be summoned at turn end within range 1 of range type UDLR.
 */
using System.Collections.Generic;

namespace BattleGimmick
{
    /// <summary>
    /// 敵生成ギミック.
    /// </summary>
    public class EnemyMaker : GimmickActionBase
    {
        /// <summary>イグニッション有効チェック.</summary>
        public override bool IsEnableIgnition() { return false; }
        /// <summary>貫通有効チェック.</summary>
        public override bool IsEnableTransparent(Direction dir) { return false; }
        /// <summary>ブロック属性取得.</summary>
        public override BlockBase.BlockAttribute GetBlockAttribute() { return BlockBase.BlockAttribute.AIR; }
        /// <summary>
        /// ギミック一ターン毎効果のリストを取得する.
        /// </summary>
        public override List<BlockEffect> GetBlockEffectList()
        {
            // A new list and effect are built on every call, so a caller can keep or change the
            // result without affecting later calls.
            var effectList = new List<BlockEffect>();

            var effect = new BlockEffect();
            effect.timing = BlockEffectTiming.TURN_END;
            effect.type = BlockEffectType.SUMMON_ENEMY;
            effect.targetId = block.gimmickData.mGimmick.targetId;
            effect.value = 1;
            effect.rangeType = RangeType.UDLR;
            effect.range = 1;
            effectList.Add(effect);

            return effectList;
        }
        /// <summary>破壊時SE取得.</summary>
        public override SeDefine GetBreakSe() { return SeDefine.GLASS_BREAK; }
    }
}
