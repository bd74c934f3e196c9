using UnityEngine;

/// <summary>
/// アニメの進み方を変える (EaseIn, EaseOut, EaseInOut の共通部分)
/// </summary>
public abstract class EaseBase : AnimeBase
{
    /// <summary>
    /// 対象のアニメ
    /// </summary>
    private AnimeBase _anime;

    protected EaseBase(AnimeBase anime)
    {
        _anime = anime;
        SetDuration(anime.duration);
    }

    /// <summary>
    /// 進み具合 (0～1) の変換
    /// </summary>
    protected abstract float Ease(float time);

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
        _anime.Update(Ease(time));
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void End()
    {
        _anime.End();
    }
}
