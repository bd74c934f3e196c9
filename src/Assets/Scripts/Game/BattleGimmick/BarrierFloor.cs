/*
 * Gimmick action for a floor tile that switches a barrier. While the barrier is on, the tile
 * reports attribute BOTH and is not transparent in any direction. While it is off, the tile
 * reports FLOOR and lets balls through. Ignition is never enabled.
 */
namespace BattleGimmick
{
    /// <summary>
    /// バリアフロア.
    /// </summary>
    public class BarrierFloor : GimmickActionBase
    {
        /// <summary>状態ON(true:空気ブロック化).</summary>
        private bool _barrierOn;

        /// <summary>イグニッション有効チェック.</summary>
        public override bool IsEnableIgnition() { return false; }
        /// <summary>貫通有効チェック.</summary>
        public override bool IsEnableTransparent(Direction dir) { return _barrierOn == false; }
        /// <summary>ブロック属性取得.</summary>
        public override BlockBase.BlockAttribute GetBlockAttribute() { return _barrierOn ? BlockBase.BlockAttribute.BOTH : BlockBase.BlockAttribute.FLOOR; }

        /// <summary>
        /// バリア状態設定.
        /// </summary>
        /// <param name="barrierOn">状態ON(true:空気ブロック化).</param>
        public void SetBarrier(bool barrierOn)
        {
            // The flag is stored before the animation lookup, so the attribute and transparency
            // checks use the new state even when no BarrierFloor animation is attached.
            _barrierOn = barrierOn;

            var blockAnimation = _block.GetBlockAnimation<BlockAnimation.BarrierFloor>();
            if (blockAnimation != null)
            {
                blockAnimation.Switch(barrierOn);
            }
        }
    }
}
