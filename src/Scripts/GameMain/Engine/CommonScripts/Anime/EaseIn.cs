using UnityEngine;

/// <summary>
/// アニメの進み方を変える：だんだん速く（加速）
/// </summary>
public class EaseIn : AnimeBase
{
    /// <summary>
    /// 対象のアニメ
    /// </summary>
    private AnimeBase _anime;

    private EaseIn(AnimeBase anime)
    {
        _anime = anime;
        SetDuration(anime.duration);
    }

    /// <summary>
    /// 生成
    /// </summary>
    public static EaseIn Create(AnimeBase anime)
    {
        return new EaseIn(anime);
    }

    /// <summary>
    /// オブジェクトのアニメに追加
    /// </summary>
    public static void Animate(GameObject obj, AnimeBase anime)
    {
        AnimeController.Get(obj).Add(Create(anime));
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
        _anime.Update(time * time);
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void End()
    {
        _anime.End();
    }
}
