using UnityEngine;
using System.Collections;

/// <summary>
/// メイン画面のページ（PageSelecter が切り替える）
/// </summary>
public interface MainPageInterface
{
    /// <summary>
    /// ページのオブジェクト
    /// </summary>
    GameObject gameObject { get; }

    /// <summary>
    /// ページが表示されるときの処理（終わるまで待たれる）
    /// </summary>
    IEnumerator SwitchToActive();
}
