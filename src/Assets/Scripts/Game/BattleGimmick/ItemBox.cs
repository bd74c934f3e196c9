/*
 * Item box gimmick: a non-transparent, non-ignitable air block. When broken, it creates a random
 * field item at the field point nearest to the block and plays the object break sound.
 */
namespace BattleGimmick
{
    /// <summary>
    /// アイテムボックス.
    /// </summary>
    public class ItemBox : GimmickActionBase
    {
        /// <summary>イグニッション有効チェック.</summary>
        public override bool IsEnableIgnition() { return false; }
        /// <summary>貫通有効チェック.</summary>
        public override bool IsEnableTransparent(Direction dir) { return false; }
        ///<summary>ブロック属性取得.</summary>
        public override BlockBase.BlockAttribute GetBlockAttribute() { return BlockBase.BlockAttribute.AIR; }

        /// <summary>
        /// 破壊時処理.
        /// </summary>
        /// <param name="ball">ボール.</param>
        public override void OnBroken(Ball ball)
        {
            // フィールドアイテムの生成
            var point = _block.field.setting.GetNearFieldPoint(_block); 
            // The point comes from GetNearFieldPoint on this block, so the item is placed where
            // the box stood on the grid.
            _block.field.CreateRandomFieldItem(point);
        }
        /// <summary>破壊時SE取得.</summary>
        public override SeDefine GetBreakSe() { return SeDefine.OBJECT_BREAK; }
    }

}
