/*
 * Wraps child steps as one controller step whose duration is the sum of theirs, and replays them.
 * Update turns the progress fraction back into seconds, walks the children from _index, ends each
 * child whose span has passed and feeds the current child its own fraction. End re-queues this
 * same instance, so each round is a fresh queue entry whose Start resets the child position.
 */
using UnityEngine;

/// <summary>
/// 複数のアニメを順番に実行し、指定回数繰り返す
/// </summary>
public class AnimeLoop : AnimeBase
{
    /// <summary>
    /// 順番に実行するアニメ
    /// </summary>
    private AnimeBase[] _animes;

    /// <summary>
    /// 残り回数（負なら無限）
    /// </summary>
    private int _count;

    /// <summary>
    /// 止めるまで繰り返すか
    /// </summary>
    public bool isEndless {
        get { return _count < 0; }
    }

    /// <summary>
    /// 実行中のアニメ番号
    /// </summary>
    private int _index;

    /// <summary>
    /// 実行中のアニメの開始時刻
    /// </summary>
    private float _offset;

    /// <summary>
    /// 実行中のアニメを開始済みか
    /// </summary>
    private bool _started;

    /// <summary>
    /// オブジェクトのアニメに追加（count が負なら止めるまで繰り返す）
    /// </summary>
    public static void Animate(GameObject obj, int count, AnimeBase[] animes)
    {
        AnimeLoop anime = new AnimeLoop();
        anime._animes = animes;
        anime._count = count;
        float duration = 0f;
        foreach (AnimeBase child in animes)
        {
            duration += child.duration;
        }
        anime.SetDuration(duration);
        AnimeController.Get(obj).Add(anime);
    }

    /// <summary>
    /// オブジェクトの指定
    /// </summary>
    public override void SetGameObject(GameObject obj)
    {
        base.SetGameObject(obj);
        foreach (AnimeBase child in _animes)
        {
            child.SetGameObject(obj);
        }
    }

    /// <summary>
    /// 開始
    /// </summary>
    public override void Start()
    {
        _index = 0;
        _offset = 0f;
        _started = false;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void Update(float time)
    {
        // Example: children of 1 and 2 seconds give a duration of 3; a time of 0.5 is 1.5 seconds,
        // so the first child ends and the second gets (1.5 - 1) / 2 = 0.25.
        float elapsed = time * duration;
        while (_index < _animes.Length)
        {
            AnimeBase child = _animes[_index];
            if (!_started)
            {
                _started = true;
                child.Start();
            }
            if (elapsed < _offset + child.duration)
            {
                child.Update((elapsed - _offset) / child.duration);
                return;
            }
            child.Update(1f);
            child.End();
            _offset += child.duration;
            _index++;
            _started = false;
        }
    }

    /// <summary>
    /// 終了（回数が残っていればもう一周）
    /// </summary>
    public override void End()
    {
        if (_count > 0)
        {
            _count--;
        }
        // Counts of 0 and 1 both play once and a count of 2 plays twice; a negative count is never
        // decremented, so it repeats until Stop clears the queue.
        if (_count != 0)
        {
            AnimeController.Get(gameObject).Add(this);
        }
    }
}
