/*
 * Shows the stage ranking on the result screen. UpdateScore reads the player's high score for the
 * stage and starts StartLoading. That coroutine runs the ranking request on a background thread,
 * then waits until the page sets enableDisplay before hiding the loading indicator and filling the
 * three top rows and the player's own row. Copy fills another instance's rows from this one's
 * current data, which is how the share image gets the ranking without a second request.
 */
using UnityEngine;
using System.Collections;

namespace BombsParty.Page.BattleResult
{
    //=================================================================
    /// <summary>
    /// バトルリザルトのランキング
    /// </summary>
    //=================================================================
    public class BattleResultRanking : MonoBehaviour
    {
        //========================
        // エディタ
        //========================
        [SerializeField]
        private LoadingParts _loading = null;
        [SerializeField]
        private RectTransform _rankingView = null;
        [SerializeField]
        private RankingFrame _ranking1 = null;
        [SerializeField]
        private RankingFrame _ranking2 = null;
        [SerializeField]
        private RankingFrame _ranking3 = null;
        [SerializeField]
        private RankingFrame _rankingMine = null;

        //表示許可
        private bool _enableDisplay = false;



        //===========================================
        //===========================================
        //===========================================
        public bool enableDisplay { set { _enableDisplay = value; } }



        //===========================================
        /// <summary>
        /// スコア更新
        /// </summary>
        //===========================================
        public void UpdateScore(StageFileInfo fileInfo)
        {
            // The stored high score, not this battle's score, is sent with the request.
            int score = MgrStageData.GetHighScore(fileInfo);
            StartCoroutine( StartLoading( fileInfo.stageId, score ) );
        }



        //===========================================
        /// <summary>
        /// コピー
        /// </summary>
        //===========================================
        public void Copy(BattleResultRanking copyBase)
        {
            _rankingView.gameObject.SetActive(true);

            // Copies from the source rows as they stand at the moment of the call.
            _ranking1.SetRanking( copyBase._ranking1.rankingData );
            _ranking2.SetRanking( copyBase._ranking2.rankingData );
            _ranking3.SetRanking( copyBase._ranking3.rankingData );
            _rankingMine.SetRanking( copyBase._rankingMine.rankingData );
        }



        //===========================================
        /// <summary>
        /// ロード開始
        /// </summary>
        /// <param name="stageId"></param>
        /// <param name="score"></param>
        /// <returns></returns>
        //===========================================
        private IEnumerator StartLoading(string stageId, int score)
        {
            var api = new ApiGetRanking( stageId, score );

            // The coroutine resumes only after the request has finished on the background thread.
            yield return BackgroundThread.Start( api.Execute() );

            //失敗ならロード消去
            if( !api.result )
            {
                // On failure the rows are never filled and the ranking view isn't activated by
                // this coroutine.
                _loading.gameObject.SetActive(false);
                yield break;
            }


            //画面スクロールランキングの有効化を待つ
            yield return new WaitWhile(
                () =>
                {
                    // Holds the results until the page's sequence sets enableDisplay, so the
                    // ranking doesn't appear before the rank animation has ended.
                    return (!_enableDisplay);
                }
            );

            //成功ならロード消去
            if( _loading != null )
            {
                _loading.gameObject.SetActive(false);
            }


            _rankingView.gameObject.SetActive(true);

            var ranks = api.topRanks;
            // With fewer than three entries the remaining rows receive null, e.g. two entries fill
            // rows 1 and 2 and pass null to row 3.
            _ranking1.SetRanking( ranks.Length > 0 ? ranks[0] : null );
            _ranking2.SetRanking( ranks.Length > 1 ? ranks[1] : null );
            _ranking3.SetRanking( ranks.Length > 2 ? ranks[2] : null );

            _rankingMine.SetRanking( api.myRank );
        }
    }
}
