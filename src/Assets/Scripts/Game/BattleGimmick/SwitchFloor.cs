/*
 * Switch floor: a transparent floor with attribute BOTH that holds an on/off state. OnInit sets
 * the state from the master data's defaultState. Each ball passing through flips the state and
 * asks the field to re-check switch gimmicks. ChangeState keeps the stored state and the
 * SwitchFloor animation in step.
 */
namespace BattleGimmick
{
    /// <summary>
    /// スイッチフロア.
    /// </summary>
    public class SwitchFloor : GimmickActionBase
    {
        /// <summary>状態ON．</summary>
        private bool _switchState = false;

        /// <summary>
        /// 状態ONか確認.
        /// </summary>
        public bool IsStateOn() { return _switchState; }

        /// <summary>
        /// (ギミック初期化時に呼ばれる）.
        /// </summary>
        public override void OnInit()
        {
            // 初期状態に設定する
            ChangeState(_block.gimmickData.mGimmick.defaultState);
        }

        // ON/OFF状態の反映
        private void ChangeState(bool state)
        {
            // The state is stored first, so IsStateOn is correct even when no animation is
            // attached.
            _switchState = state;

            // アニメーション
            var anim = _block.GetBlockAnimation<BlockAnimation.SwitchFloor>();
            if (anim != null)
            {
                anim.Switch(state);
            }
        }

        /// <summary>イグニッション有効チェック.</summary>
        public override bool IsEnableIgnition() { return false; }
        /// <summary>貫通有効チェック.</summary>
        public override bool IsEnableTransparent(Direction dir) { return true; }
        /// <summary>ブロック属性取得.</summary>
        public override BlockBase.BlockAttribute GetBlockAttribute() { return BlockBase.BlockAttribute.BOTH; }

        /// <summary>
        /// 貫通時処理.
        /// </summary>
        /// <param name="ball">ボール.</param>
        public override void OnThrough(Ball ball)
        {
            // The toggle happens before CheckUpdateSwitchGimmick, so the field sees the new state.
            ChangeState(!IsStateOn());

            // 状態が変わった可能性があるので、更新
            _block.field.CheckUpdateSwitchGimmick();
        }
    }
}
