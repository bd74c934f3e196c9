namespace BattleGimmick
{
    /// <summary>
    /// ギミック射出生成.
    /// </summary>
    public class MakerShot : GimmickActionBase
    {
        /// <summary>イグニッション有効チェック.</summary>
        public override bool IsEnableIgnition() { return false; }
        /// <summary>貫通有効チェック.</summary>
        public override bool IsEnableTransparent(Direction dir) { return false; }
        /// <summary>ブロック属性取得.</summary>
        public override BlockBase.BlockAttribute GetBlockAttribute() { return BlockBase.BlockAttribute.AIR; }
        /// <summary>破壊時SE取得.</summary>
        public override SeDefine GetBreakSe() { return SeDefine.OBJECT_BREAK; }
    }
}
