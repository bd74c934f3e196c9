/*
 * Tutorial floor that is transparent, never ignites and has attribute NONE. At battle start, it
 * writes an energy value taken from its groupId into the field at its nearest point.
 */
namespace BattleGimmick
{
    /// <summary>
    /// チュートリアル用ON限定フロア.
    /// </summary>
    public class TutorialEnergy : GimmickActionBase
    {
        /// <summary>イグニッション有効チェック.</summary>
        public override bool IsEnableIgnition() { return false; }
        /// <summary>貫通有効チェック.</summary>
        public override bool IsEnableTransparent(Direction dir) { return true; }
        /// <summary>ブロック属性取得.</summary>
        public override BlockBase.BlockAttribute GetBlockAttribute() { return BlockBase.BlockAttribute.NONE; }

        /// <summary>
        /// (戦闘開始時に呼ばれる）.
        /// </summary>
        public override void OnBattleStart()
        {
            int state = _block.gimmickData.groupId;
            // A groupId above 5 is reset to 0; for example, 7 becomes 0 while 5 stays 5. Values of
            // 5 or less, including negatives, pass unchanged.
            if (state > 5)
            {
                state = 0;
            }
            if (_block.field == null)
            {
                return;
            }
            var point = _block.field.setting.GetNearFieldPoint(_block);
            _block.field.SetFieldEnergy(point, state);
        }
    }
}
