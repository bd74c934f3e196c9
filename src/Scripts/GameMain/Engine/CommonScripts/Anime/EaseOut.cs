/*
 * Wraps another animation and bends its progress so the motion starts fast and slows toward the
 * end.
 */
using UnityEngine;

/// <summary>
/// アニメの進み方を変える：だんだん遅く（減速）
/// </summary>
public class EaseOut : EaseBase
{
    private EaseOut(AnimeBase anime) : base(anime)
    {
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

    protected override float Ease(float time)
    {
        // Mirror of EaseIn: at half time the wrapped animation is already at 1 − 0.25 = 0.75.
        return 1f - (1f - time) * (1f - time);
    }
}
