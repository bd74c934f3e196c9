/*
 * Shows a score counter and a segmented gauge with rank markers. Awake builds 22 hidden gauge
 * segments by cloning the first one evenly between the first and the last. SetRankScore stores
 * ascending rank thresholds, whose last entry is the gauge's full value, places one marker per
 * rank and resets the display to 0. It must run before any display update, since those divide by
 * that last threshold. UpdateScore only sets a target, and Update counts the shown score toward
 * it, lighting segments and firing a particle whenever the lit count changes.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// スコア枠
/// </summary>
public class ScoreFrame : MonoBehaviour
{
    /// <summary>
    /// ゲージ開始
    /// </summary>
    [SerializeField]
    private Image _gauge0;

    /// <summary>
    /// ゲージ終了
    /// </summary>
    [SerializeField]
    private Image _gauge1;

    /// <summary>
    /// スコアテキスト
    /// </summary>
    [SerializeField]
    private Text _textScore;

    /// <summary>
    /// ランクのバー
    /// </summary>
    [SerializeField]
    private RectTransform[] _rankBars;

    private int _score;
    private int _dispScore;

    /// <summary>
    /// 分割数
    /// </summary>
    private int _gaugeNum = 22;

    private GameObject[] _gaugeArray;
    private int[] _rankScores;

    void Awake()
    {
        _gaugeArray = new GameObject[_gaugeNum];
        _gaugeArray[0] = _gauge0.gameObject;
        _gaugeArray[_gaugeNum - 1] = _gauge1.gameObject;

        Vector3 posFirst = _gauge0.rectTransform.anchoredPosition3D;
        Vector3 posLast = _gauge1.rectTransform.anchoredPosition3D;
        for (int i = 1; i <= _gaugeNum-2; i++){
            var obj = Instantiate(_gauge0.gameObject);            
            var t = (RectTransform)obj.transform;
            t.SetParent(_gauge0.transform.parent);
            // Segment i sits i/21 of the way from the first segment to the last, e.g. segment 1 at
            // 1/21.
            t.anchoredPosition3D = posFirst + ((posLast - posFirst) * i) / (_gaugeNum - 1);
            t.localScale= _gauge0.transform.localScale;
            _gaugeArray[i] = obj;
        }

        foreach (var obj in _gaugeArray){
            obj.SetActive(false);
        }
    }

    public void UpdateScore(int score)
    {
        _score = score;
    }

    /// <summary>
    /// ランクスコアを設定
    /// </summary>
    public void SetRankScore(int[] rankScores)
    {
        _rankScores = rankScores;

        int rankNum = _rankScores.Length;
        //変数作るの面倒なので
        int maxRankScore = rankScores[rankScores.Length - 1];

        for (int rank = 0; rank < rankNum; rank++)
        {
            //ゲージの位置を更新
            int rankScore = rankScores[rank];
            var rankBar = _rankBars[rank];

            // Number of segments lit at this threshold: 500 of a maximum of 1000 gives 11.
            int gaugeIndex = Mathf.Min(_gaugeNum, (int)Math.Round((float)_gaugeNum * rankScore / maxRankScore));

            Vector3 posFirst = _gauge0.rectTransform.anchoredPosition3D;
            Vector3 posLast = _gauge1.rectTransform.anchoredPosition3D;
            // Puts the marker half a step before segment gaugeIndex, just past the last segment
            // lit at that score; the maximum threshold lands half a step beyond the last segment.
            // y is kept from the marker's current position.
            Vector3 pos = posFirst + ((posLast - posFirst) * (gaugeIndex - 0.5f)) / (_gaugeNum - 1);
            
            pos.y = rankBar.anchoredPosition.y;
            rankBar.anchoredPosition3D = pos;
        }


        //スコアを更新
        UpdateDisplayScore(0);
    }

    /// <summary>
    /// スコアからランクを取得
    /// </summary>
    private ScoreRank CalcRank(int score)
    {
        ScoreRank rank = ScoreRank.RANK_C_000;
        // The rank steps up once per threshold reached, so thresholds {100, 200, 300} and score
        // 250 give two steps above RANK_C_000.
        foreach (var rankScore in _rankScores)
        {
            if (score < rankScore){
                return rank;
            }

            rank++;
        }

        return rank;
    }

    /// <summary>
    /// 表示するスコアを更新
    /// </summary>
    /// <param name="score">スコア</param>
    private void UpdateDisplayScore(int score)
    {
        int prevScore = _dispScore;
        _dispScore = score;

        _textScore.text = "SCORE: " + string.Format("{0:#,##0}", score);

        int maxScore = _rankScores[_rankScores.Length-1];
        // Integer division rounds down, so a segment lights only once its full share is reached.
        int gaugeNum = Mathf.Min(_gaugeNum, _gaugeNum * _dispScore / maxScore);

        //ゲージの表示を更新
        int prevGaugeNum = Mathf.Min(_gaugeNum, _gaugeNum * prevScore / maxScore);
        // Segments and the effect are touched only when the lit count changes. The effect also
        // fires when the count drops but stays above 0.
        if (gaugeNum != prevGaugeNum){
            int gauge = 0;
            foreach (var obj in _gaugeArray){
                obj.SetActive(gauge < gaugeNum);
                gauge++;
            }

            if (gaugeNum > 0){
                var gaugeObj = _gaugeArray[gaugeNum - 1];

                //奥行きを手前に持ってきてエフェクトを出す
                var targetPosition = TransformCalc.CalcTargetDepthPosition(gaugeObj.transform.position, 0.0f);
                EffectMakeFunc.AddParticleEffect("Particle/MiniHanabi", targetPosition);
            }
        }
    }

    void Update()
    {
        if (_score == _dispScore){
            return;
        }

        if (_score < _dispScore){
            //スコアエフェクト演出中にゲームオーバーになるとスコアが最終状態になってしまうので
            UpdateDisplayScore(_score);
            return;
        }

        int diffScore = _score - _dispScore;
        // Gaps under 10 are closed at once.
        if (diffScore < 10){
            UpdateDisplayScore(_score);
            return;            
        }

        // The step grows with the gap. A gap of 500 at 0.016 s per frame gives 0.016 * 20 * 100 =
        // 32. The gap/5 factor is capped at 1000, so the count rises by at most 20000 per second
        // and by at least 1 per frame.
        int add = Mathf.Max(1, (int)(Time.deltaTime * 20 * Mathf.Min(diffScore / 5, 1000)));

        UpdateDisplayScore(_dispScore + add);
    }
}
