using UnityEngine;

/// <summary>
/// 指定スケールへ拡縮
/// </summary>
public class ScaleTo : AnimeBase
{
    /// <summary>
    /// 開始スケール
    /// </summary>
    private Vector3 _from;

    /// <summary>
    /// 目標スケール
    /// </summary>
    private Vector3 _to;

    /// <summary>
    /// 生成
    /// </summary>
    public static ScaleTo Create(float duration, Vector3 scale)
    {
        ScaleTo anime = new ScaleTo();
        anime.SetDuration(duration);
        anime._to = scale;
        return anime;
    }

    /// <summary>
    /// オブジェクトのアニメに追加
    /// </summary>
    public static void Animate(GameObject obj, float duration, Vector3 scale)
    {
        AnimeController.Get(obj).Add(Create(duration, scale));
    }

    /// <summary>
    /// 開始
    /// </summary>
    public override void Start()
    {
        _from = gameObject.transform.localScale;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void Update(float time)
    {
        gameObject.transform.localScale = _from + (_to - _from) * time;
    }
}
