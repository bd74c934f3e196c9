/*
 * Shows one reward slot on the battle result screen and lets the player start or rush the unlock
 * of the treasure box in that slot. SetRewardInfo runs first: it shows only the back frame and
 * stores the box master id and the slot index. AnimateDisplay then flips the frame, swapping in
 * the box name, image and unlock button halfway through. OnUnlock uses the stored slot index to
 * read the saved box and picks an action from its state. The button's later visibility and text
 * are set by callbacks from PageCommonFunc once each unlock request finishes.
 */
using BombsParty.SaveData;
using UnityEngine;
using UnityEngine.UI;

namespace BombsParty.Page.BattleResult
{
    /// <summary>
    /// 開錠フレーム
    /// </summary>
    public class RewardInfoFrame : MonoBehaviour
    {
        // ----------------------------------------------
        // serialize

        /// <summary>
        /// 報酬の名前
        /// </summary>
        [SerializeField] private Text _rewardName;

        /// <summary>
        /// 報酬の画像
        /// </summary>
        [SerializeField] private Image _rewardImage;

        /// <summary>
        /// 開閉するボタン
        /// </summary>
        [SerializeField] private Button _button;

        /// <summary>
        /// ボタンの文字
        /// </summary>
        [SerializeField] private Text _buttonText;

        /// <summary>
        /// 宝箱が見つからない時のイメージ
        /// </summary>
        [SerializeField] private GameObject _notFoundImage;

        /// <summary>
        /// 背景 (はてな)
        /// </summary>
        [SerializeField] private GameObject _backFrame;

        // ----------------------------------------------

        /// <summary>
        /// 宝箱マスターID
        /// </summary>
        private int _treasureBoxId;

        /// <summary>
        /// フレームのインデックス
        /// </summary>
        private int _posIndex;

        /// <summary>
        /// 報酬情報のセット
        /// </summary>
        public void SetRewardInfo(int treasureBoxId, int posIndex)
        {
            // Reset to the face-down look: only the back frame is visible until AnimateDisplay
            // reveals the contents. Calling this again on a reused frame hides anything a previous
            // reveal turned on.
            _backFrame.SetActive(true);
            _notFoundImage.SetActive(false);
            _rewardName.gameObject.SetActive(false);
            _rewardImage.gameObject.SetActive(false);
            _button.gameObject.SetActive(false);
            _treasureBoxId = treasureBoxId;
            _posIndex = posIndex;
        }

        /// <summary>
        /// 表示アニメーション
        /// </summary>
        public float AnimateDisplay()
        {
            // Three steps run in sequence: squash the width to 0 over 0.2s, swap the contents
            // while the frame is edge-on, then widen back to 1 over 0.2s. This gives a card-flip
            // effect.
            AnimeController animation = AnimeController.Get(this.gameObject);
            animation.Add(ScaleTo.Create(0.2f, new Vector3(0, 1, 1)));
            animation.Add(CallFunc.Create(delegate
            {
                // The lookup happens inside the callback, at the midpoint of the flip. If no
                // master entry exists for the id, the not-found image is shown instead of the
                // name, image and button.
                MTreasureBox mTreasureBox = MasterData.GetMTreasureBox(_treasureBoxId);

                if (mTreasureBox != null)
                {
                    string thumbnailPath = SpriteLoadFunc.GetTreasureBoxThumbnailPath(mTreasureBox);
                    _rewardName.text = mTreasureBox.name;
                    _rewardImage.sprite = SpriteLoadFunc.GetPooledSprite(thumbnailPath);
                }
                _rewardName.gameObject.SetActive(mTreasureBox != null);
                _rewardImage.gameObject.SetActive(mTreasureBox != null);
                _button.gameObject.SetActive(mTreasureBox != null);
                _notFoundImage.SetActive(mTreasureBox == null);
                _backFrame.SetActive(false);

                if (TutorialLockHelper.Locked(TutorialLock.CONTAINER_UNLOCK) || (mTreasureBox != null && mTreasureBox.isExtraBox))
                {
                    _button.gameObject.SetActive(false);
                }
            }));
            animation.Add(ScaleTo.Create(0.2f, new Vector3(1, 1, 1)));
            // Total time of both scale steps, so callers can wait for the full flip before doing
            // the next thing.
            return 0.2f + 0.2f;
        }

        /// <summary>
        /// 解錠
        /// </summary>
        public void OnUnlock()
        {
            // The sound plays before the data check, so it is heard even when the slot turns out
            // to be empty.
            SeDefine.BUTTON_OK.Play();

            // 宝箱データ
            PTreasureBox treasure = MgrTreasureBox.Get(_posIndex);

            // A missing box for this slot index is handled as a fatal error dialog, and the click
            // does nothing else.
            if (treasure == null)
            {
                DialogFunc.AddErrorFatal();
                return;
            }

            // The state is copied once, before any branch runs. A box that moves from PENDING to
            // OPENING during this call therefore does not also fall into the instant-unlock branch
            // below, and one click does at most one action.
            PTreasureBox.StateIndex stateIndex = treasure.stateIndex;

            // 解錠の開始
            if (stateIndex == PTreasureBox.StateIndex.PENDING)
            {
                // 開錠中の宝箱が他にあるかチェック
                bool hasOther = MgrTreasureBox.HasAnyOpeningBox();

                // 他に開錠中の宝箱がない場合：単純に開錠を開始す
                if (hasOther == false)
                {
                    // The callback checks the state again after the request. If the box is now
                    // OPENING, the button stays and its label changes to the open-now text. Any
                    // other result hides the button.
                    PageCommonFunc.UnlockTreasureBoxStart(treasure, delegate
                    {
                        if (treasure.stateIndex == PTreasureBox.StateIndex.OPENING)
                        {
                            DialogFunc.AddNoticeDialog("開錠を開始しました");
                            // すぐに開くに変更
                            _buttonText.text = "すぐに開く";
                        }
                        else
                        {
                            _button.gameObject.SetActive(false);
                        }
                    }); 
                }
                // 開錠中の宝箱が他にある場合：ワンプを使って割り込むかどうかのダイアログ
                else
                {
                    // Another box is already opening. The paid path is offered together with the
                    // given message, and the callback hides this frame's button.
                    PageCommonFunc.UnlockTreasureBoxWithWp(treasure, "他のコンテナを開錠中です", delegate
                    {
                        // 今の開錠ががキャンセルされたので開錠ボタンは消しとく
                        _button.gameObject.SetActive(false);
                    });
                }
            }

            // 即時解錠
            if (stateIndex == PTreasureBox.StateIndex.OPENING)
            {
                // The box is already opening, so the same paid path is used with no message. Once
                // it runs, the button is hidden.
                PageCommonFunc.UnlockTreasureBoxWithWp(treasure, null, delegate
                {
                    // 開錠がされてしまったので開錠ボタンは消しとく
                    _button.gameObject.SetActive(false);
                });
            }
        }
    }
}
