/*
 * Puts a progress window with a text on the main canvas and blocks input through an invalid layer
 * until Finish is called.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 処理中の表示（Finish まで画面の操作を止める）
/// </summary>
public class ProgressWindow : MonoBehaviour
{
    /// <summary>
    /// 表示の種類
    /// </summary>
    public enum MODE
    {
        PROGRESS,   // 処理中
    }

    [SerializeField]
    Text _text;

    System.Action _invalidLayerCancel;

    /// <summary>
    /// 表示する
    /// </summary>
    public static ProgressWindow Show(string text, MODE mode)
    {
        MainCanvas canvas = MainCanvas.GetMainCanvas();
        // The window keeps this cancel action and Finish calls it, so every Show needs exactly one
        // Finish or input stays blocked.
        System.Action invalidLayerCancel = canvas.AddInvalidLayer();

        GameObject prefab = Resources.Load<GameObject>("Prefabs/Parts/ProgressWindow");
        GameObject obj = Instantiate(prefab);
        obj.transform.SetParent(canvas.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        // Last sibling so it draws over the other canvas children.
        obj.transform.SetAsLastSibling();

        ProgressWindow window = obj.GetComponent<ProgressWindow>();
        window._text.text = text;
        window._invalidLayerCancel = invalidLayerCancel;
        return window;
    }

    /// <summary>
    /// 処理が終わったので閉じる
    /// </summary>
    public void Finish()
    {
        _invalidLayerCancel();
        Destroy(gameObject);
    }
}
