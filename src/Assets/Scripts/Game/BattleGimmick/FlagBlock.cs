/*
 * Ignitable, non-transparent flag block with the air attribute. When broken, it starts a
 * background snapshot only if the field's condition type is flag and the battle has ended. Its
 * break animation signals completion at once and then adds a fire pillar effect for every destroy
 * type.
 */
namespace BattleGimmick
{
    /// <summary>
    /// フラグブロック.
    /// </summary>
    public class FlagBlock : GimmickActionBase
    {
        /// <summary>イグニッション有効チェック.</summary>
        public override bool IsEnableIgnition() { return true; }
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
            // 全滅の場合のみスナップショットを撮る
            if (block.field.IsCondTypeFlag() && block.field.IsEndBattle())
            {
                // DoSnapShot's result is handed to BackgroundThread.Start rather than run here, so
                // OnBroken returns without waiting for the snapshot.
                BackgroundThread.Start(SnapShotFunc.DoSnapShot());
            }
        }

        /// <summary>
        /// 破壊アニメーションチェック.
        /// </summary>
        /// <param name="type">破壊分類.</param>
        /// <param name="callback">破壊アニメーション終了コールバック.</param>
        public override bool BreakAnimation(BlockDestroyType type, System.Action callback)
        {
            // コールバック呼び出し
            if (callback != null)
            {
                // Completion is signalled before the fire pillar effect is added, so the caller is
                // not held back by the effect.
                callback.Invoke();
            }

            var go = this.block.gameObject;

            FieldEffectFunc.AddFirePillarEffect(go);

            return true;
        }
        /// <summary>破壊時SE取得.</summary>
        public override SeDefine GetBreakSe() { return SeDefine.GLASS_BREAK; }
    }
}
