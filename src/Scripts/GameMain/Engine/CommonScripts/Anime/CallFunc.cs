using UnityEngine;
using System;

/// <summary>
/// 関数を呼ぶ（前のアニメが終わった時点で）
/// </summary>
public class CallFunc : AnimeBase
{
    /// <summary>
    /// 呼ぶ関数
    /// </summary>
    private Action _func;

    /// <summary>
    /// 生成
    /// </summary>
    public static CallFunc Create(Action func)
    {
        CallFunc anime = new CallFunc();
        anime._func = func;
        return anime;
    }

    /// <summary>
    /// オブジェクトのアニメに追加
    /// </summary>
    public static void Animate(GameObject obj, Action func)
    {
        AnimeController.Get(obj).Add(Create(func));
    }

    /// <summary>
    /// 終了
    /// </summary>
    public override void End()
    {
        _func();
    }
}
