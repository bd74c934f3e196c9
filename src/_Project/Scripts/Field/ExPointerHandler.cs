/*
 * Turns a press held on this object into a long-press call. OnPointerDown starts a timer, Update
 * adds frame time while the press lasts, and after 0.5 seconds OnPointerLongDown fires once.
 * Releasing earlier cancels it. Subclasses override OnPointerLongDown to act.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 長押しを受け取れるポインタ処理
/// 押したまま一定時間たつと OnPointerLongDown が呼ばれる
/// </summary>
public class ExPointerHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// 長押しとみなす時間（秒）
    /// </summary>
    private const float LONG_DOWN_TIME = 0.5f;

    private bool _pressing;
    private float _pressTime;

    public void OnPointerDown(PointerEventData eventData)
    {
        _pressing = true;
        _pressTime = 0f;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _pressing = false;
    }

    /// <summary>
    /// 長押しされた
    /// </summary>
    public virtual void OnPointerLongDown()
    {
    }

    void Update()
    {
        if (!_pressing)
        {
            return;
        }
        _pressTime += Time.deltaTime;
        if (_pressTime >= LONG_DOWN_TIME)
        {
            _pressing = false;
            OnPointerLongDown();
        }
    }
}
