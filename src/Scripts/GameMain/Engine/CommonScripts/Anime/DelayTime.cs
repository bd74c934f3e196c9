using UnityEngine;

/// <summary>
/// 待つ
/// </summary>
public class DelayTime : AnimeBase
{
    /// <summary>
    /// 生成
    /// </summary>
    public static DelayTime Create(float duration)
    {
        DelayTime anime = new DelayTime();
        anime.SetDuration(duration);
        return anime;
    }

    /// <summary>
    /// オブジェクトのアニメに追加
    /// </summary>
    public static void Animate(GameObject obj, float duration)
    {
        AnimeController.Get(obj).Add(Create(duration));
    }
}
