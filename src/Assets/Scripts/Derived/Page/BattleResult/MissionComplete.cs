/*
 * Plays a staggered fly-in of the mission-complete word images and returns how long it lasts; Skip
 * jumps each word's queued animations to their end.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BombsParty.Page.BattleResult
{
    //=========================================================
    /// <summary>
    /// ミッションコンプリート
    /// </summary>
    //=========================================================
    public class MissionComplete : MonoBehaviour
    {
        //========================
        // エディタ
        //========================
        [SerializeField]
        private Image[] _wordImages = null;



        //===========================================
        /// <summary>
        /// 表示
        /// </summary>
        //===========================================
        public float Animate()
        {
            int i = 0;
            foreach( var w in _wordImages )
            {
                i += 1;

                // The final position and scale are captured before being changed, so each word
                // animates back to its layout place.
                Vector2 pos = w.rectTransform.anchoredPosition;
                Vector3 scale = w.rectTransform.localScale;

                //開始状態
                w.color = new Color(1f,1f,1f,0f);
                // Scaling the anchored position pushes the word 30% further from its anchor for
                // the start state.
                w.rectTransform.anchoredPosition *= 1.3f;
                w.rectTransform.localScale = Vector3.one * 1.8f;

                //画像拡大縮小移動
                var ctl = AnimeController.Get(w.gameObject);
                //やや遅延
                ctl.Add( DelayTime.Create(i * 0.08f + 0.1f) );
                // Each word becomes opaque only after its delay of i * 0.08 + 0.1 s, e.g. 0.18 s
                // for the first word and 0.26 s for the second.
                ctl.Add( ColorTo.Create(0f, Color.white) );
                ctl.Add( Spawn.Create(
                        MoveTo.Create(0.2f, pos),
                        ScaleTo.Create(0.2f, scale)
                    )
                );
            }

            // The end time of the last word is its delay plus the 0.2 s move; with four words that
            // is 4 * 0.08 + 0.1 + 0.2 = 0.62 s, and with none it still returns 0.3 s.
            return (i * 0.08f + 0.1f + 0.2f);
        }

        

        //===========================================
        /// <summary>
        /// 演出スキップ
        /// </summary>
        //===========================================
        public void Skip()
        {
            foreach( var w in _wordImages )
            {
                var ctl = AnimeController.Get(w.gameObject);
                ctl.Skip();
            }
        }
    }
}
