/*
 * Horizontal volume slider driven by pointer input. A press or drag converts the pointer's screen
 * position to canvas coordinates and maps it to 0..1 across a fixed width of 576 units. It then
 * redraws the fill mask, the pointer and the percentage text, and passes the value to the change
 * callback. Releasing fires the decide callback. Setting value from code redraws the bar without
 * calling either callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SoundSettingBar : MonoBehaviour, IPointerDownHandler, IDragHandler, IBeginDragHandler, IPointerUpHandler, IEndDragHandler {

    [SerializeField]
    private RectTransform _barMask;

    [SerializeField]
    private RectTransform _barBase;

    [SerializeField]
    private RectTransform _barPointer;

    [SerializeField]
    private Text _textValue;

    public float value {
        get {
            return _value;
        }
        set {
            SetValue( value );
        }
    }

    /// <summary>
    /// Captures the full mask size once; fill width is scaled from it, so this has to run before
    /// any value is set.
    /// </summary>
    private void Awake() {
        _maskSize = _barMask.sizeDelta;
    }

    private void SetValue( float value ) {
        _value = value;
        float rate = value;

        // The percentage is rounded to the nearest integer, so 0.704 shows 70% and 0.706 shows
        // 71%.
        _textValue.text = string.Format("{0}%", (int)( rate * 100f + 0.5f ));

        Vector3 size = _maskSize;
        // The fill width is kept at no less than 1 unit, so a value of 0 still leaves a 1-unit
        // mask.
        size.x = Mathf.Max( 1f, size.x * rate );
        _barMask.sizeDelta = size;

        Vector3 pos = _barPointer.anchoredPosition3D;
        // Pointer x is measured from the bar centre: 0 maps to -288, 0.5 to 0 and 1 to +288.
        pos.x = (rate - 0.5f) * _width;
        _barPointer.anchoredPosition3D = pos;
    }

    public void SetDecideCallback( System.Action func ) {
        _decideCallback = func;
    }

    public void SetChangeCallback( System.Action<float> func ) {
        _changeCallback = func;
    }

    private void UpdatePoint( PointerEventData eventData ) {
        Canvas canvas = MainCanvas.GetMainCanvas().canvas;
        Vector2 screenPos = eventData.position;
        Vector2 position = TransformCalc.ScreenPointToCanvasPosition( canvas, screenPos );
        // Inverse of the pointer placement: canvas x of -288 gives 0 and +288 gives 1. Positions
        // outside that range are clamped, so dragging past either end holds at 0 or 1.
        float value = Mathf.Max( 0f, Mathf.Min( 1f, ( position.x + _width * 0.5f ) / _width ) );
        SetValue( value );
        if( _changeCallback != null ) {
            _changeCallback( value );
        }
    }

    public void OnPointerDown( PointerEventData eventData ) {
        UpdatePoint( eventData );
    }

    /// <summary>
    /// Fires the decide callback on every release, including a tap with no drag.
    /// </summary>
    public void OnPointerUp( PointerEventData eventData ) {
        if( _decideCallback != null ) {
            _decideCallback();
        }
    }

    public void OnPointerExit( PointerEventData eventData ) {
    }

    public void OnBeginDrag( PointerEventData eventData ) {
    }

    public void OnDrag( PointerEventData eventData ) {
        UpdatePoint( eventData );
    }

    public void OnEndDrag( PointerEventData eventData ) {
    }

    private Vector2 _maskSize;

    /// <summary>
    /// Used both for mapping pointer input and for placing the pointer, so the two stay consistent
    /// only while they share this width.
    /// </summary>
    private float _width = 576f;
    private float _value = 1f;

    private Action _decideCallback;
    private Action<float> _changeCallback;
}
