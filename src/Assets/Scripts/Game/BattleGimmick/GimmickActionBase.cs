using System.Collections.Generic;

namespace BattleGimmick
{
    /// <summary>
    /// ギミック動作クラスベース.
    /// </summary>
    public abstract class GimmickActionBase
    {
        /// <summary>対象ギミックブロック.</summary>
        protected GimmickBlock _block = null;
        /// <summary>
        /// 対象ギミックブロックを取得する.
        /// </summary>
        public GimmickBlock block { get { return _block; } }

        /// <summary>イグニッション有効チェック.</summary>
        public abstract bool IsEnableIgnition();
        /// <summary>貫通有効チェック.</summary>
        public abstract bool IsEnableTransparent(Direction dir);
        /// <summary>ブロック属性取得.</summary>
        public abstract BlockBase.BlockAttribute GetBlockAttribute();


        /// <summary>
        /// ギミックブロックをセットする.
        /// </summary>
        public void SetBaseBlock(GimmickBlock block)
        {
            // Every override reads the block through _block or block; until this runs both are
            // null and most overrides would throw. Defaults below: stopping allowed, damage not
            // skipped, direction unchanged, no break sound, and null rather than an empty list for
            // per-turn effects.
            _block = block;
        }

        /// <summary>
        /// 移動停止無効かチェック.
        /// </summary>
        public virtual bool IsDisableStop() { return false; }
        /// <summary>
        /// (ギミック初期化時に呼ばれる）.
        /// </summary>
        public virtual void OnInit() { }
        /// <summary>
        /// (戦闘開始時に呼ばれる）.
        /// </summary>
        public virtual void OnBattleStart() { }
        /// <summary>
        /// ヒット時処理.
        /// </summary>
        /// <param name="ball">ボール.</param>
        /// <param name="skipDamage">ダメージなし.</param>
        public virtual void OnHit(Ball ball, out bool skipDamage) { skipDamage = false; }
        /// <summary>
        /// 貫通時処理.
        /// </summary>
        /// <param name="ball">ボール.</param>
        public virtual void OnThrough(Ball ball) { }
        /// <summary>
        /// 破壊時処理.
        /// </summary>
        /// <param name="ball">ボール.</param>
        public virtual void OnBroken(Ball ball) {}
        /// <summary>
        /// 破壊アニメーションチェック.
        /// </summary>
        /// <param name="type">破壊分類.</param>
        /// <param name="callback">破壊アニメーション終了コールバック.</param>
        public virtual bool BreakAnimation(BlockDestroyType type, System.Action callback) { return false; }
        /// <summary>
        /// 回転進行方向取得.
        /// </summary>
        /// <param name="dir">進行方向.</param>
        public virtual Direction DirOnRotate(Direction dir) { return dir; }
        /// <summary>
        /// 貫通進行方向取得.
        /// </summary>
        /// <param name="dir">進行方向.</param>
        public virtual Direction DirOnThrough(Direction dir) { return dir; }

        /// <summary>
        /// 破壊時SE取得.
        /// </summary>
        public virtual SeDefine GetBreakSe() { return null; }

        /// <summary>
        /// ギミック一ターン毎効果のリストを取得する.
        /// </summary>
        public virtual List<BlockEffect> GetBlockEffectList() { return null; }
    }
}
