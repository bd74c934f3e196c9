/*
 * Drives the battle result screen. Awake loads the saved battle result and its stage file info,
 * returning to stage select if either is missing; it then fills in the stage number, rank and
 * reward, flattens the buttons, starts the ranking load and launches StartResultEffect. That
 * coroutine plays a fixed sequence: the mission-complete label, the score count-up, the rank
 * animation with burst copies, enabling the ranking display, the reward presentation, the
 * first-clear reward dialog, and finally scaling the buttons in. A pointer click on the page sets
 * _clicked, which cuts the count-up and the rank wait short. The remaining public methods handle
 * retry, next, score and deck details, and sharing through BattleResultImage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using BombsParty.TempData;
using SWorker;
using UnityEngine.EventSystems;

namespace BombsParty.Page.BattleResult
{
	//========================
	/// <summary>
	/// バトルリザルトページ
	/// </summary>
	//========================
	public class BattleResultPage : MonoBehaviour, IPointerClickHandler
	{
		//========================
		// エディタ
		//========================
        [SerializeField]
		private Text _score = null;
		[SerializeField]
		private Text _stageIndex = null;
		[SerializeField]
		private Image _rankImage = null;
		[SerializeField]
		private Sprite[] _rankImageSprites = null;
		[SerializeField]
		private RewardInfoFrame _rewardInfo = null;
		[SerializeField]
		private MissionComplete _labelMissionComplete = null;
		[SerializeField]
		private RectTransform _screenScaler = null;
        [SerializeField]
        private Button _buttonNext = null;
        [SerializeField]
        private Button _buttonRetry = null;
        [SerializeField]
        private BattleResultRanking _ranking = null;

        //クリックで進行
        private bool _clicked = false;



        //===========================================
        //===========================================
        //===========================================
        //===========================================
        private StageFileInfo _fileInfo = null;
        /// <summary>
        /// Read by BattleResultImage.Init to copy this page's data onto the share image.
        /// </summary>
        public TempBattleResult result { get { return _result; } }
        public StageFileInfo fileInfo { get { return _fileInfo; } }
        public BattleResultRanking ranking { get { return _ranking; } }
        private TempBattleResult _result = null;


		//========================
		/// <summary>
		/// 起動時
		/// </summary>
		//========================
		private void Awake()
		{
            // When either lookup below fails, Awake returns before the coroutine starts, so
            // StartResultEffect never runs with null data.
            _result = TempDataFunc.LoadData<TempBattleResult>();

            //データが死んでいるならステージ選択へ戻る
            if (_result == null)
            {
                SceneLoader.ToStageSelect();
                return;
            }

            //ファイル情報取得
            _fileInfo = StageInfoFunc.GetStageFileInfo(_result.stageId);
            //無い場合はステージ選択へ戻る
            if (_fileInfo == null)
            {
                SceneLoader.ToStageSelect();
                return;
            }

			//ステージ番号
            _stageIndex.text = string.Format("{0:000}", _fileInfo.stageIndex);

			//ランク
            _rankImage.sprite = GetRankSprite(_result.rank);

			//報酬情報
            _rewardInfo.SetRewardInfo(_result.treasureBoxId, _result.treasurePosIndex);

			//演出前の値は０にしておく
			_score.text = string.Empty;

            //ボタンは死角に
            _buttonNext.transform.localScale = new Vector3(1f,0f,1f);//縦を0にしておく
            _buttonRetry.transform.localScale = new Vector3(1f,0f,1f);

            //リザルトランキング初期化
            _ranking.UpdateScore(_fileInfo);


            //リザルトBGM再生
            BgmDefine.BATTLE_RESULT.Play(0f);

			//開始演出
			StartCoroutine( StartResultEffect() );
		}



        //===========================================
        /// <summary>
        /// 結果開始演出
        /// </summary>
        /// <returns></returns>
        //===========================================
        private IEnumerator StartResultEffect()
        {
            //------------------------
            //｢MISSION COMPLETE｣
            //------------------------
            {
                // Animate returns how long the staggered label animation lasts, so the coroutine
                // waits exactly that long before counting.
                float effTime = _labelMissionComplete.Animate();
                if (effTime > 0f)
                {
                    yield return new WaitForSeconds(effTime);
                }
            }

			//----------------------------
			//カウントアップ
			//----------------------------
			int totalScore = _result.score.totalScore;

			// Starting at one frame's delta shows a non-zero value on the first frame; the display
			// is totalScore * time / ANIM_TIME, e.g. a total of 20000 at time 0.25 shows "5,000".
			float time = Time.deltaTime;
			float ANIM_TIME = 1f;

            //スコア音再生
            SeDefine.BATTLE_RESULT_SCORE.Play();

            // Cleared so that a click made during the label animation doesn't skip the count-up.
            _clicked = false;
			
			// Ends after one second or on the first click, whichever comes first.
			while ( time < ANIM_TIME && !_clicked ) {
				_score.text = string.Format("{0:#,###}", totalScore * time / ANIM_TIME);
				yield return null;
				time += Time.deltaTime;
			}

            //スコア音停止
            SeDefine.BATTLE_RESULT_SCORE.Stop();

			// Writes the exact final total, since the loop stops before time reaches ANIM_TIME and
			// may also have been cut short.
			_score.text = string.Format("{0:#,###}", totalScore);
			_clicked = false;

			//数秒待つ
            yield return new WaitForSeconds(0.3f);

            //ランク文字効果音
            SeDefine.BATTLE_RESULT_RANK.Play();

			//----------------------------
			//ランク文字演出
			//----------------------------
            _clicked = false;

            // The Animator sits on the rank image's parent; without it the rank animation and its
            // wait are skipped and the sequence continues.
            var animator = _rankImage.transform.parent.GetComponent<Animator>();

            if (animator != null)
            {
                animator.SetBool("StartAnimation", true);

                //アニメ遷移するには時間が短いので待つ
                yield return new WaitForSeconds(0.1f);                

                //アニメ終了まで、クリックがされなければ待つ
                yield return new WaitWhile(
                    () => {
                        if (_clicked) return false;

                        // normalizedTime reaches 1 once the current state on layer 0 has played
                        // through, so the wait ends at the animation's end or on a click.
                        return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f;
                    }
                );

                // Tells the controller to leave the animation, whether it finished or was clicked
                // through.
                animator.SetBool("EndAnimation", true);

                _clicked = false;
            }

            //ゆらゆら
            ScaleTo.Animate(_screenScaler.gameObject, 0.03f, Vector3.one * 0.98f);
            ScaleTo.Animate(_screenScaler.gameObject, 0.03f, Vector3.one);

            //画像ぱっかーん
            for (int i = 0; i < 2; ++i)
            {
                // Two copies of the rank image are spawned 0.08 s apart; each starts half
                // transparent, grows to 3x while fading out over 0.25 s and then destroys itself,
                // while the original stays in place.
                GameObject obj = Instantiate(_rankImage.gameObject );
                
                obj.transform.SetParent( _rankImage.transform.parent );
                obj.transform.position = _rankImage.transform.position;
                obj.transform.localScale = _rankImage.transform.localScale;
                obj.transform.SetSiblingIndex(-1);

                var ctl = AnimeController.Get(obj);
                
                ctl.Add(ColorTo.Create(0f, new Color(1f,1f,1f,0.5f)));
                
                {
                    AnimeBase anime = Spawn.Create(
                        ScaleTo.Create(0.25f, Vector3.one * 3f),
                        ColorTo.Create(0.25f, new Color(1f,1f,1f,0f))
                    );
                    ctl.Add(anime);
                }

                ctl.Add(DestroyGameObject.Create());

                yield return new WaitForSeconds(0.08f);
            }

            // Short pause after the burst before the ranking is allowed to appear.
            yield return new WaitForSeconds(0.5f);

            //画面スクロールランキングの有効化
            _ranking.enableDisplay = true;
            

            //報酬があったか
            var mBox = MasterData.GetMTreasureBox( _result.treasureBoxId );

            //高レアリティの宝箱の場合
            if( mBox != null && mBox.rarity >= TreasureBox.Rarity.SR )
            {
                
                // For SR and above, the reward frame's display time isn't waited on; the coroutine
                // waits on the rare item window instead.
                _rewardInfo.AnimateDisplay();

                //レア報酬獲得ウィンドウ
                var reward = new RewardData( RewardType.TREASURE_BOX, _result.treasureBoxId, 1 );

                // Wraps the treasure box as a single reward of count 1 for the window.
                var result = new RewardResult();
                result.data = reward;

                //表示までウェイト
                yield return RareItemWindow.ShowAsync( result );
            }
            //通常レアリティ
            else
            {
                //報酬開始演出
                {
                    // Lower rarities, and a treasure box id with no master entry, wait only for
                    // the frame's own display time.
                    float effTime = _rewardInfo.AnimateDisplay();
                    if (effTime > 0f)
                    {
                        yield return new WaitForSeconds(effTime);
                    }
                }
            }

            //今回新規にクリアしたステージの場合
            if (_result.isLatestStage)
            {
                //クリア報酬リスト
                var list = StageInfoFunc.GetStageClearRewardList(_fileInfo);

                //あり
                if (list != null && list.Count > 0)
                {
                    // Each clear reward entry becomes one RewardResult, so the dialog lists them
                    // in the order the list was returned.
                    var results = new System.Collections.Generic.List<RewardResult>();
                    foreach (MStageClearReward reward in list)
                    {
                        var rr = new RewardResult();
                        rr.data = reward;
                        results.Add( rr );
                    }

                    // Added only after the reward step above has been waited on.
                    DialogFunc.AddRewardDialog("初回クリア特典", string.Empty, results);
                }
            }

            //ボタン表示
            {
                // The buttons were given zero height in Awake; scaling back to one over 0.2 s
                // reveals them at the end of the sequence.
                float effTime = 0.2f;
                ScaleTo.Animate(_buttonNext.gameObject,  effTime, Vector3.one);
                ScaleTo.Animate(_buttonRetry.gameObject, effTime, Vector3.one);
            }
        }



        //===========================================
        /// <summary>
        /// ランク別スプライト取得
        /// </summary>
        /// <param name="rank"></param>
        /// <returns></returns>
        //===========================================
        public Sprite GetRankSprite(ScoreRank rank)
        {
            // Maps rank value 1 to the first sprite, e.g. rank value 3 reads _rankImageSprites[2].
            return _rankImageSprites[ (int)rank-1 ];
        }



        //===========================================
        /// <summary>
        /// もう一度挑戦
        /// </summary>
        //===========================================
        public void OnRetry()
        {
            // Ignored while a scene load is running, so repeated taps can't start a second
            // transition; after this, the cleared snapshot means no share image can be built from
            // the page.
            if( SceneLoader.isLoading ) return;

            //スナップショット削除
            SnapShotFunc.ClearTexture();

            //決定ボタン
            SeDefine.BUTTON_OK.Play();
            
            PageCommonFunc.CheckStartStage( _fileInfo, true );
        }



        //===========================================
        /// <summary>
        /// NEXT
        /// </summary>
        //===========================================
        public void OnNext()
        {
            // Same guard and snapshot cleanup as OnRetry, but returns to stage select instead of
            // restarting the stage.
            if( SceneLoader.isLoading ) return;

            //スナップショット削除
            SnapShotFunc.ClearTexture();

            //決定ボタン
            SeDefine.BUTTON_OK.Play();
            
            SceneLoader.ToStageSelect();
        }



        //===========================================
        /// <summary>
        /// 画面タップ時
        /// </summary>
        /// <param name="pointerEventData"></param>
        //===========================================
        public void OnPointerClick(PointerEventData pointerEventData)
        {
            // Only records the click; StartResultEffect reads the flag and resets it at each
            // skippable step.
            _clicked = true;
        }
        


        //===========================================
        // スコア詳細
        //===========================================
        public void OnScoreDetails()
        {
            SeDefine.BUTTON_SELECT.Play();

            var score = _result.score;

            string msg = string.Empty;
            // Each line pads its label with full-width spaces for alignment and wraps the value in
            // bold rich-text tags; #,##0 prints 0 for an empty category, unlike the #,### used for
            // the count-up.
            msg += "敵撃破　　　　　：<b>"             + string.Format("{0:#,##0}", score.defeatScore )       + "</b>\n";
            msg += "最大コンボ数　　：<b>"             + string.Format("{0:#,##0}", score.maxComboScore )     + "</b>\n";
            msg += "合計ダメージ　　：<b>"             + string.Format("{0:#,##0}", score.damageScore )       + "</b>\n";
            msg += "オブジェクト破壊：<b>"             + string.Format("{0:#,##0}", score.objectScore )       + "</b>\n";
            msg += "残りボム　　　　：<b>"             + string.Format("{0:#,##0}", score.bombsScore )        + "</b>\n";
            msg += "デッキボーナス　：<b>"             + string.Format("{0:#,##0}", score.bonusScore )        + "</b>\n";
            msg += "\n";
            msg += "合計　　　　　　：<b>"             + string.Format("{0:#,##0}", score.totalScore  )       + "</b>\n";
 
            DialogFunc.AddBigDataDialog("スコア詳細", msg);
        }



        //===========================================
        // デッキ詳細
        //===========================================
        public void OnDeckDetails()
        {
            SeDefine.BUTTON_SELECT.Play();

            DeckInfoWindow.Show();
        }



        //===========================================
        /// <summary>
        /// ツイートボタン
        /// </summary>
        //===========================================
        public void OnClickTwitter()
        {
            SeDefine.BUTTON_SELECT.Play();

            // The waiting window stays up until SocialCallback hides it after the post attempt.
            WaitingWindow.Show();

            // The image is rendered over several frames; the lambda runs with the full PNG path
            // once the file is written.
            BattleResultImage.CreateImage(
                "ResultSS.png",
                this,
                (imagePath) => TwitterRegister(imagePath)
            );
        }



        //===========================================
        /// <summary>
        /// Facebookボタン
        /// </summary>
        //===========================================
        public void OnClickFacebook()
        {
            SeDefine.BUTTON_SELECT.Play();

            WaitingWindow.Show();

            BattleResultImage.CreateImage(
                "ResultSS.png",
                this,
                (imagePath) => FacebookRegister(imagePath)
            );
        }



        //===========================================
        /// <summary>
        /// ツイッター投稿
        /// </summary>
        /// <param name="imagePath"></param>
        //===========================================
        private void TwitterRegister(string imagePath)
        {
            // The stage index is zero-padded to three digits, e.g. 12 gives STAGE012.
            string message = string.Format(
                "STAGE{0:000}をクリア！ #爆撃アリス" ,
                _fileInfo.stageIndex
            );

            //アリス公式
            string linkUrl = "http://www.studio.example/product/bombsparty.html";

            //初期化
            SocialWorker.CheckInit();

            // Initialisation is checked before every post, and the outcome comes back through
            // SocialCallback.
            SocialWorker.PostTwitter(message, linkUrl, imagePath, SocialCallback);
        }



        //===========================================
        /// <summary>
        /// Facebook投稿
        /// </summary>
        //===========================================
        private void FacebookRegister(string imagePath)
        {
            //初期化
            SocialWorker.CheckInit();

            // Only the image path is posted here, with no message or link.
            SocialWorker.PostFacebook(imagePath, SocialCallback);
        }



        //===========================================
        /// <summary>
        /// 投稿結果コールバック
        /// </summary>
        //===========================================
        private void SocialCallback(SocialWorkerResult result)
        {
            // Hidden for every result; only NotAvailable and Error produce a notice dialog, and
            // any other result closes silently.
            WaitingWindow.Hide();

            if (result == SocialWorkerResult.NotAvailable)
            {
                DialogFunc.AddNoticeDialog("アプリがインストールされていません");
            }

            if (result == SocialWorkerResult.Error)
            {
                DialogFunc.AddNoticeDialog("エラーが発生しました");
            }
        }
	}
}
