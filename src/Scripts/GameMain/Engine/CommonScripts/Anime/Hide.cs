using UnityEngine;

/// <summary>
/// オブジェクトを非表示にする
/// </summary>
public class Hide : AnimeBase
{
    /// <summary>
    /// 生成
    /// </summary>
    public static Hide Create()
    {
        return new Hide();
    }

    /// <summary>
    /// オブジェクトのアニメに追加
    /// </summary>
    public static void Animate(GameObject obj)
    {
        AnimeController.Get(obj).Add(Create());
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void End()
    {
        gameObject.SetActive(false);
    }
}
