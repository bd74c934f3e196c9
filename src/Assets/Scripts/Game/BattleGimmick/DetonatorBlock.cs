namespace BattleGimmick
{
    /// <summary>
    /// 引火ブロック.
    /// </summary>
    public class DetonatorBlock : GimmickActionBase
    {
        /// <summary>イグニッション有効チェック.</summary>
        public override bool IsEnableIgnition() { return true; }
        /// <summary>貫通有効チェック.</summary>
        public override bool IsEnableTransparent(Direction dir) { return false; }
        /// <summary>ブロック属性取得.</summary>
        public override BlockBase.BlockAttribute GetBlockAttribute() { return BlockBase.BlockAttribute.AIR; }
    }
}
