using UnityEngine;

/// <summary>
/// 指定角度（ローカルのオイラー角）へ回転
/// </summary>
public class RotateTo : AnimeBase
{
    /// <summary>
    /// 開始角度
    /// </summary>
    private Vector3 _from;

    /// <summary>
    /// 目標角度
    /// </summary>
    private Vector3 _to;

    /// <summary>
    /// 生成
    /// </summary>
    public static RotateTo Create(float duration, Vector3 angles)
    {
        RotateTo anime = new RotateTo();
        anime.SetDuration(duration);
        anime._to = angles;
        return anime;
    }

    /// <summary>
    /// オブジェクトのアニメに追加
    /// </summary>
    public static void Animate(GameObject obj, float duration, Vector3 angles)
    {
        AnimeController.Get(obj).Add(Create(duration, angles));
    }

    /// <summary>
    /// 開始
    /// </summary>
    public override void Start()
    {
        _from = gameObject.transform.localEulerAngles;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public override void Update(float time)
    {
        gameObject.transform.localRotation = Quaternion.Euler(_from + (_to - _from) * time);
    }
}
