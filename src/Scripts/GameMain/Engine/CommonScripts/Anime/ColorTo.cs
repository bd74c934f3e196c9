using UnityEngine;

/// <summary>
/// 指定色へ変える
/// </summary>
public class ColorTo : AnimeColorBase
{
    /// <summary>
    /// 開始色
    /// </summary>
    private Color _from;

    /// <summary>
    /// 目標色
    /// </summary>
    private Color _to;

    /// <summary>
    /// 生成
    /// </summary>
    public static ColorTo Create(float duration, Color color)
    {
        ColorTo anime = new ColorTo();
        anime.SetDuration(duration);
        anime._to = color;
        return anime;
    }

    /// <summary>
    /// オブジェクトのアニメに追加
    /// </summary>
    public static void Animate(GameObject obj, float duration, Color color)
    {
        AnimeController.Get(obj).Add(Create(duration, color));
    }

    /// <summary>
    /// 開始
    /// </summary>
    public override void Start()
    {
        _from = GetColor();
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void Update(float time)
    {
        SetColor(Color.Lerp(_from, _to, time));
    }
}
