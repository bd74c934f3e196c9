/*
 * Wraps another animation and feeds it the square of its progress, so the wrapped motion starts
 * slowly and speeds up.
 */
using UnityEngine;

/// <summary>
/// アニメの進み方を変える：だんだん速く（加速）
/// </summary>
public class EaseIn : EaseBase
{
    private EaseIn(AnimeBase anime) : base(anime)
    {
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

    protected override float Ease(float time)
    {
        // At half time the wrapped animation is only at 0.25.
        return time * time;
    }
}
