/*
 * Runs several animations side by side on one object as a single animation. The group lasts as
 * long as its longest child. It passes the target object and the start and end calls on to every
 * child, and rescales its own progress into each child's timeline.
 */
using UnityEngine;

/// <summary>
/// 複数のアニメを同時に実行
/// </summary>
public class Spawn : AnimeBase
{
    /// <summary>
    /// 同時に実行するアニメ
    /// </summary>
    private AnimeBase[] _animes;

    /// <summary>
    /// 生成（継続時間は一番長いアニメに合わせる）
    /// </summary>
    public static Spawn Create(params AnimeBase[] animes)
    {
        Spawn anime = new Spawn();
        anime._animes = animes;
        // An empty list leaves the duration at 0.
        float duration = 0f;
        foreach (AnimeBase child in animes)
        {
            duration = Mathf.Max(duration, child.duration);
        }
        anime.SetDuration(duration);
        return anime;
    }

    /// <summary>
    /// オブジェクトのアニメに追加
    /// </summary>
    public static void Animate(GameObject obj, params AnimeBase[] animes)
    {
        AnimeController.Get(obj).Add(Create(animes));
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
        foreach (AnimeBase child in _animes)
        {
            child.Start();
        }
    }

    /// <summary>
    /// 更新（短いアニメは先に終わった状態で止まる）
    /// </summary>
    public override void Update(float time)
    {
        // Group progress is turned into seconds here, then into each child's own progress below.
        float elapsed = time * duration;
        foreach (AnimeBase child in _animes)
        {
            // Progress is clamped at 1 once a child's time is up. Example: in a 2-second group, a
            // 1-second child gets 0.5 at group time 0.25 and is held at 1 from time 0.5 on. A
            // zero-length child always gets 1, so no division by zero occurs.
            child.Update((elapsed < child.duration) ? (elapsed / child.duration) : 1f);
        }
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void End()
    {
        foreach (AnimeBase child in _animes)
        {
            child.End();
        }
    }
}
