using UnityEngine;

/// <summary>
/// UI要素を指定サイズへ変える
/// </summary>
public class SizeTo : AnimeBase
{
    /// <summary>
    /// 開始サイズ
    /// </summary>
    private Vector2 _from;

    /// <summary>
    /// 目標サイズ
    /// </summary>
    private Vector2 _to;

    /// <summary>
    /// 生成
    /// </summary>
    public static SizeTo Create(float duration, Vector2 size)
    {
        SizeTo anime = new SizeTo();
        anime.SetDuration(duration);
        anime._to = size;
        return anime;
    }

    /// <summary>
    /// 開始
    /// </summary>
    public override void Start()
    {
        _from = ((RectTransform)gameObject.transform).sizeDelta;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void Update(float time)
    {
        ((RectTransform)gameObject.transform).sizeDelta = _from + (_to - _from) * time;
    }
}
