using UnityEngine;

/// <summary>
/// アニメの進み方を変える：だんだん遅く（減速）
/// </summary>
public class EaseOut : AnimeBase
{
    /// <summary>
    /// 対象のアニメ
    /// </summary>
    private AnimeBase _anime;

    private EaseOut(AnimeBase anime)
    {
        _anime = anime;
        SetDuration(anime.duration);
    }

    /// <summary>
    /// 生成
    /// </summary>
    public static EaseOut Create(AnimeBase anime)
    {
        return new EaseOut(anime);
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
        _anime.Update(1f - (1f - time) * (1f - time));
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void End()
    {
        _anime.End();
    }
}
