using UnityEngine;

/// <summary>
/// z順
/// </summary>
public class ZOrder  {

    /// <summary>
    /// スクリーンエフェクト
    /// </summary>
    public const float SCREEN_EFFECT = -1.0f;
}
