/*
 * Runs a queue of AnimeBase steps on one GameObject, head first. Each step gets Start once, then
 * Update each frame with its elapsed fraction of duration, and finally Update(1) and End. Get adds
 * the component on first use, while IsRunning and Stop only look at a controller the object
 * already has. Time left over when a step ends carries into the next step, so several short steps
 * can finish in one frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アニメ制御
/// GameObjectに付いて、登録されたアニメを登録順に毎フレーム進める
/// </summary>
public class AnimeController : MonoBehaviour
{
    /// <summary>
    /// 実行待ちのアニメ（先頭が実行中）
    /// </summary>
    private List<AnimeBase> _animeList = new List<AnimeBase>();

    /// <summary>
    /// 実行中アニメの経過時間
    /// </summary>
    private float _time;

    /// <summary>
    /// 実行中アニメを開始済みか
    /// </summary>
    private bool _started;

    /// <summary>
    /// オブジェクトのアニメ制御を取得（無ければ付ける）
    /// </summary>
    public static AnimeController Get(GameObject obj)
    {
        AnimeController controller = obj.GetComponent<AnimeController>();
        if (controller == null)
        {
            controller = obj.AddComponent<AnimeController>();
        }
        return controller;
    }

    /// <summary>
    /// アニメ実行中か
    /// </summary>
    public static bool IsRunning(GameObject obj)
    {
        AnimeController controller = obj.GetComponent<AnimeController>();
        return (controller != null) && (controller._animeList.Count > 0);
    }

    /// <summary>
    /// アニメを止める（その場で止まり、残りは破棄）
    /// </summary>
    public static void Stop(GameObject obj)
    {
        AnimeController controller = obj.GetComponent<AnimeController>();
        if (controller != null)
        {
            controller._animeList.Clear();
            controller._started = false;
        }
    }

    /// <summary>
    /// アニメを後ろに追加
    /// </summary>
    public void Add(AnimeBase anime)
    {
        anime.SetGameObject(gameObject);
        _animeList.Add(anime);
    }

    /// <summary>
    /// アニメを最後まで進める（演出スキップ）
    /// 止めるまで繰り返すループには終わりが無いので、そこまで進めてループは続ける
    /// </summary>
    public void Skip()
    {
        while (_animeList.Count > 0)
        {
            AnimeBase anime = _animeList[0];
            // An endless loop never ends, so skipping stops in front of it and it stays at the
            // head of the queue, still running.
            if ((anime is AnimeLoop) && ((AnimeLoop)anime).isEndless)
            {
                return;
            }
            _animeList.RemoveAt(0);
            if (!_started)
            {
                // A head step that Update already started is not started a second time.
                anime.Start();
            }
            _started = false;
            anime.Update(1f);
            anime.End();
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        float deltaTime = Time.deltaTime;
        while (_animeList.Count > 0)
        {
            AnimeBase anime = _animeList[0];
            if (!_started)
            {
                _started = true;
                _time = 0f;
                anime.Start();
            }

            _time += deltaTime;
            // A step whose duration is zero or less never takes this branch and ends in the same
            // frame it starts.
            if (_time < anime.duration)
            {
                anime.Update(_time / anime.duration);
                return;
            }

            // 終了（余った時間は次のアニメに回す）
            deltaTime = _time - anime.duration;
            _animeList.RemoveAt(0);
            _started = false;
            anime.Update(1f);
            // End runs after RemoveAt, so a step that re-adds itself, as AnimeLoop does, goes to
            // the back of the queue.
            anime.End();

            // 非表示にされたら再表示まで止める
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
        }
    }
}
