using UnityEngine;

/// <summary>
/// アニメの進み方を変える：加速してから減速
/// </summary>
public class EaseInOut : AnimeBase
{
    /// <summary>
    /// 対象のアニメ
    /// </summary>
    private AnimeBase _anime;

    private EaseInOut(AnimeBase anime)
    {
        _anime = anime;
        SetDuration(anime.duration);
    }

    /// <summary>
    /// オブジェクトのアニメに追加
    /// </summary>
    public static void Animate(GameObject obj, AnimeBase anime)
    {
        AnimeController.Get(obj).Add(new EaseInOut(anime));
    }

    /// <summary>
    /// オブジェクトの指定
    /// </summary>
    public override void SetGameObject(GameObject obj)
    {
        base.SetGameObject(obj);
        _anime.SetGameObject(obj);
    }

    /// <summary>
    /// 開始
    /// </summary>
    public override void Start()
    {
        _anime.Start();
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void Update(float time)
    {
        _anime.Update((time < 0.5f) ? (2f * time * time) : (1f - 2f * (1f - time) * (1f - time)));
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void End()
    {
        _anime.End();
    }
}
