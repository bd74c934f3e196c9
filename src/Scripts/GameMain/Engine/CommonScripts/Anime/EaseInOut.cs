/*
 * Wraps another animation with a two-part quadratic curve that accelerates through the first half
 * and decelerates through the second.
 */
using UnityEngine;

/// <summary>
/// アニメの進み方を変える：加速してから減速
/// </summary>
public class EaseInOut : EaseBase
{
    private EaseInOut(AnimeBase anime) : base(anime)
    {
    }

    /// <summary>
    /// オブジェクトのアニメに追加
    /// </summary>
    public static void Animate(GameObject obj, AnimeBase anime)
    {
        AnimeController.Get(obj).Add(new EaseInOut(anime));
    }

    protected override float Ease(float time)
    {
        // Both halves meet at 0.5; at time 0.25 the output is 2 × 0.0625 = 0.125.
        return (time < 0.5f) ? (2f * time * time) : (1f - 2f * (1f - time) * (1f - time));
    }
}
