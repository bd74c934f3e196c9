/*
 * Dialog showing a stage's top five scores and the player's own rank. Show blocks input, places
 * the prefab on the shared canvas and calls Open. Open sets the title, shows a loading indicator
 * and starts a coroutine that requests the ranking, sending the stage id and the local high score.
 * On success the list appears and each frame is filled. On failure only the loader is hidden and
 * the list stays hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ランキングウィンドウ
/// </summary>
public class ScoreRankingWindow : DialogWindowBase {
    [SerializeField]
    private Text _title;

    [SerializeField]
    private LoadingParts _loading;

    [SerializeField]
    private RectTransform _rankingView;

    [SerializeField]
    private RankingFrame _ranking1;

    [SerializeField]
    private RankingFrame _ranking2;

    [SerializeField]
    private RankingFrame _ranking3;

    [SerializeField]
    private RankingFrame _ranking4;

    [SerializeField]
    private RankingFrame _ranking5;

    [SerializeField]
    private RankingFrame _rankingMine;

    public static void Show( StageFileInfo info ) {

        MainCanvas canvas = MainCanvas.GetMainCanvas();
        System.Action modalCancel = canvas.AddInvalidLayer();

        GameObject prefab = Resources.Load<GameObject>("Prefabs/Parts/ScoreRankingWindow");
        GameObject obj = Instantiate(prefab);
        obj.transform.SetParent(canvas.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.SetAsLastSibling();

        ScoreRankingWindow window = obj.GetComponent<ScoreRankingWindow>();
        window.Open( info , modalCancel );
    }

    public void Open( StageFileInfo fileInfo, System.Action callback ) {
        OpenWindow( callback, 0f );

        // The stage index is zero-padded to three digits, so 7 becomes STAGE007.
        _title.text = string.Format("STAGE{0:000}", fileInfo.stageIndex) + " ランキング";
        _rankingView.gameObject.SetActive( false );
        _loading.gameObject.SetActive( true );

        // The locally stored high score for this stage is sent along with the stage id.
        int score = MgrStageData.GetHighScore( fileInfo );
        StartCoroutine( StartLoading( fileInfo.stageId, score ) );
    }

    private IEnumerator StartLoading( string stageId , int score ) {
        var api = new ApiGetRanking( stageId , score );
        yield return BackgroundThread.Start(api.Execute());
        // On failure the ranking view stays hidden, so the dialog shows only its title.
        if( !api.result ) {
            _loading.gameObject.SetActive( false );
            yield break;
        }
        _loading.gameObject.SetActive( false );
        _rankingView.gameObject.SetActive( true );

        // Slots beyond the returned count receive null, which makes RankingFrame hide them. With
        // three entries, for example, slots four and five are hidden.
        var topRanks = api.topRanks;
        _ranking1.SetRanking( 0 < topRanks.Length ? topRanks[0] : null  );
        _ranking2.SetRanking( 1 < topRanks.Length ? topRanks[1] : null  );
        _ranking3.SetRanking( 2 < topRanks.Length ? topRanks[2] : null  );
        _ranking4.SetRanking( 3 < topRanks.Length ? topRanks[3] : null  );
        _ranking5.SetRanking( 4 < topRanks.Length ? topRanks[4] : null  );
        // The player's own entry follows the same rule and its row hides when the entry is absent.
        _rankingMine.SetRanking( api.myRank );
    }
}
