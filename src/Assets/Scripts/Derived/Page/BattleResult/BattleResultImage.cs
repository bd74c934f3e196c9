/*
 * Builds a shareable PNG of the battle result. CreateImage instantiates a prefab from Resources.
 * Init copies the stage number, rank sprite, reward thumbnail, score, ranking rows and the last
 * field snapshot from the live BattleResultPage onto this copy, and Start then runs Execute.
 * Execute waits for the render texture to fill, reads it into an RGB24 texture, writes the PNG
 * under the temporary cache folder, destroys its own GameObject and passes the full file path to
 * the callback. A static field stops a second capture from starting while one is still alive.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using BombsParty.TempData;

namespace BombsParty.Page.BattleResult
{
	//=================================================================
	/// <summary>
	/// Twitter, Facebook向けに暗転効果付きで画像を作成する
	/// </summary>
	//=================================================================
	public class BattleResultImage : MonoBehaviour
	{
        //生きているインスタンスの保持（1インスタンスしか認めない）
        private static GameObject _aliveInstance = null;

		//========================
		// エディタ
		//========================
		[SerializeField]
		private Text _textScore = null;
        [SerializeField]
        private Text _textStage = null;
        [SerializeField]
		private Image _rankImage = null;
		[SerializeField]
		private Image _rewardImage = null;
        [SerializeField]
        private BattleResultRanking _ranking = null;
        [SerializeField]
        private RenderTexture _renderTexture = null;
        [SerializeField]
        private RawImage _fieldImage = null;

        //ファイルパス
        private string _destPath = null;

        //コールバック
        private System.Action<string> _callback = null;



        //===========================================
        /// <summary>
        /// スクリーンショット作成
        /// </summary>
        /// <param name="destPath"></param>
        /// <param name="resultPage"></param>
        //===========================================
        public static void CreateImage(string destPath, BattleResultPage resultPage, System.Action<string> callback)
        {
            //生きている場合は実行しない
            if (_aliveInstance != null)
                return;

            //ロード
            GameObject prefab = Resources.Load<GameObject>("Prefabs/Parts/BattleResultImage");

		    //生成
		    GameObject obj = Instantiate(prefab);
            // Set before Init so that a second call in the same frame is ignored; once Execute
            // destroys the object, Unity's overloaded equality makes this reference compare equal
            // to null, which lets a new capture start.
            _aliveInstance = obj;

		    BattleResultImage comp = obj.GetComponent<BattleResultImage>();
            // Init runs synchronously right after Instantiate, so every field is filled before
            // Unity calls Start on the new object.
            comp.Init(destPath, resultPage, callback);
        }



        //===========================================
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="destPath"></param>
        //===========================================
        public void Init(string destPath, BattleResultPage resultPage, System.Action<string> callback)
        {
            _destPath = destPath;
            _callback = callback;

            // Zero-padded to three digits, e.g. stageIndex 7 becomes "STAGE 007".
            _textStage.text = string.Format("STAGE {0:000}", resultPage.fileInfo.stageIndex);

            //ランク
            _rankImage.sprite = resultPage.GetRankSprite(resultPage.result.rank);

            //報酬
            MTreasureBox mBox = MasterData.GetMTreasureBox(resultPage.result.treasureBoxId);
            string resPath = SpriteLoadFunc.GetTreasureBoxThumbnailPath(mBox);
            _rewardImage.sprite = SpriteLoadFunc.GetPooledSprite(resPath);
            // Sizes the Image to the loaded sprite's own pixel dimensions rather than the prefab's
            // layout size.
            _rewardImage.SetNativeSize();

            //スコア
            _textScore.text = string.Format("{0:#,###}", resultPage.result.score.totalScore);

            //ランキング
            _ranking.Copy(resultPage.ranking);

            //フィールドスナップショット
            _fieldImage.texture = SnapShotFunc.GetLastTexture();
        }



        //===========================================
        /// <summary>
        /// 実行
        /// </summary>
        /// <returns></returns>
        //===========================================
        private void Start()
        {
            StartCoroutine( Execute() );
        }



        //===========================================
        /// <summary>
        /// 実行
        /// </summary>
        /// <returns></returns>
        //===========================================
        private IEnumerator Execute()
        {
            //なぜかレンダーテクスチャが反映されない瞬間があるので、YIELD連発で待つ
            yield return null;

            yield return null;

            yield return new WaitForEndOfFrame();

            //画像作成
            var tex = new Texture2D(_renderTexture.width, _renderTexture.height, TextureFormat.RGB24, false);

            // ReadPixels copies from whichever RenderTexture is active, so it must point at the
            // capture target before the read.
            RenderTexture.active = _renderTexture;
            tex.ReadPixels(new Rect(0, 0, _renderTexture.width, _renderTexture.height), 0, 0);
            tex.Apply();

            byte[] bytes = tex.EncodeToPNG();
            // The PNG bytes are already held, so the temporary texture can be freed before the
            // file is written.
            Object.Destroy(tex);

            // The same relative name overwrites any earlier capture; both share buttons pass
            // ResultSS.png.
            string path = Application.temporaryCachePath + "/" + _destPath;
            System.IO.File.WriteAllBytes(path, bytes);

            RenderTexture.active = null;

            // Destroy is deferred to the end of the frame, so the callback below still runs on
            // this component.
            Object.Destroy(gameObject);

            if (_callback != null)
            {
                _callback(path);
            }
        }
	}
}
