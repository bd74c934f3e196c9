using UnityEngine;

/// <summary>
/// オブジェクトを破棄する
/// </summary>
public class DestroyGameObject : AnimeBase
{
    /// <summary>
    /// 生成
    /// </summary>
    public static DestroyGameObject Create()
    {
        return new DestroyGameObject();
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void End()
    {
        Object.Destroy(gameObject);
    }
}
