using UnityEngine;

/// <summary>
/// 跳ねながら指定位置（ワールド座標）へ移動
/// </summary>
public class JumpTo : AnimeBase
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
    /// 跳ねの頂点での、移動線からのずれ
    /// </summary>
    private Vector3 _jump;

    /// <summary>
    /// 生成
    /// </summary>
    public static JumpTo Create(float duration, Vector3 position, Vector3 jump)
    {
        JumpTo anime = new JumpTo();
        anime.SetDuration(duration);
        anime._to = position;
        anime._jump = jump;
        return anime;
    }

    /// <summary>
    /// オブジェクトのアニメに追加
    /// </summary>
    public static void Animate(GameObject obj, float duration, Vector3 position, Vector3 jump)
    {
        AnimeController.Get(obj).Add(Create(duration, position, jump));
    }

    /// <summary>
    /// 開始
    /// </summary>
    public override void Start()
    {
        _from = gameObject.transform.position;
    }

    /// <summary>
    /// 更新（放物線：中間で跳ねが最大）
    /// </summary>
    public override void Update(float time)
    {
        float height = 4f * time * (1f - time);
        gameObject.transform.position = _from + (_to - _from) * time + _jump * height;
    }
}
