namespace BattleGimmick
{
    /// <summary>
    /// スイッチブロック.
    /// </summary>
    public class SwitchBlock : GimmickActionBase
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
            // スイッチギミック更新
            _block.field.CheckUpdateSwitchGimmick();
        }
        /// <summary>破壊時SE取得.</summary>
        public override SeDefine GetBreakSe() { return SeDefine.GLASS_BREAK; }
    }
}
