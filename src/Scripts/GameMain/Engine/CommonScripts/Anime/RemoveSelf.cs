using UnityEngine;

/// <summary>
/// 指定時間後にオブジェクトを破棄する
/// </summary>
public class RemoveSelf : AnimeBase
{
    /// <summary>
    /// 生成
    /// </summary>
    public static RemoveSelf Create(float delay)
    {
        RemoveSelf anime = new RemoveSelf();
        anime.SetDuration(delay);
        return anime;
    }

    /// <summary>
    /// オブジェクトのアニメに追加
    /// </summary>
    public static void Animate(GameObject obj, float delay)
    {
        AnimeController.Get(obj).Add(Create(delay));
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void End()
    {
        Object.Destroy(gameObject);
    }
}
