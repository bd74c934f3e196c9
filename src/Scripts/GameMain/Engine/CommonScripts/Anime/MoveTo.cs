/*
 * Moves an object in a straight line from wherever it is when the animation starts to a fixed
 * target. UI objects are driven through their anchored position and others through world position.
 * The same RectTransform check picks the space both when the start is captured and on each update,
 * so the two always agree.
 */
using UnityEngine;

/// <summary>
/// 指定位置へ移動
/// UI要素はアンカー基準の位置、それ以外はワールド座標
/// </summary>
public class MoveTo : AnimeBase
{
    /// <summary>
    /// 開始位置
    /// </summary>
    private Vector3 _from;

    /// <summary>
    /// 目標位置
    /// </summary>
    private Vector3 _to;

    /// <summary>
    /// 生成
    /// </summary>
    public static MoveTo Create(float duration, Vector3 position)
    {
        MoveTo anime = new MoveTo();
        anime.SetDuration(duration);
        anime._to = position;
        return anime;
    }

    /// <summary>
    /// オブジェクトのアニメに追加
    /// </summary>
    public static void Animate(GameObject obj, float duration, Vector3 position)
    {
        AnimeController.Get(obj).Add(Create(duration, position));
    }

    /// <summary>
    /// 開始
    /// </summary>
    public override void Start()
    {
        // The start is read here rather than in Create, so queued moves chain on from where the
        // previous animation left the object.
        RectTransform rect = gameObject.transform as RectTransform;
        if (rect != null)
        {
            _from = rect.anchoredPosition3D;
        }
        else
        {
            _from = gameObject.transform.position;
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void Update(float time)
    {
        // Linear interpolation: moving from (0,0,0) to (2,4,0) gives (0.5,1,0) at time 0.25.
        Vector3 position = _from + (_to - _from) * time;
        RectTransform rect = gameObject.transform as RectTransform;
        if (rect != null)
        {
            rect.anchoredPosition3D = position;
        }
        else
        {
            gameObject.transform.position = position;
        }
    }
}
