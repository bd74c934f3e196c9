/*
 * A draggable reflector slot in the deck change window. During a drag the panel follows the
 * pointer, 100 units higher, and asks the window for the nearest other panel. That panel slides
 * into this panel's home position to preview a swap. On release, the two panels swap their pending
 * deck index and their home positions, then this panel returns home. Only tmpPosIndex changes
 * here; DeckChangeWindow writes it into the saved data when the change is confirmed.
 */
using BombsParty.SaveData;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DeckChangePanel : MonoBehaviour
    , IDragHandler
    , IBeginDragHandler
    , IEndDragHandler
{
    private ReflectorFrame _frame;
    private PReflector _data;
    /// <summary>
    /// Home position of the panel. It starts at the layout position and changes only when a swap
    /// completes.
    /// </summary>
    private Vector2 _basePosition;
    private Canvas _canvas;
    private DeckChangeWindow _window;
    /// <summary>
    /// The panel currently shown as the swap target, or null when no swap is pending.
    /// </summary>
    private DeckChangePanel _changePanel;
    /// <summary>
    /// Pending deck index. It starts from the saved deckPosIndex and is swapped between panels
    /// until the window confirms.
    /// </summary>
    private int _tmpPosIndex;
    /// <summary>
    /// Lifts the dragged panel 100 units above the pointer.
    /// </summary>
    readonly Vector2 DRAG_OFFSET = new Vector2(0, 100);

    public RectTransform rectTransform
    {
        get { return (RectTransform)this.transform; }
    }

    public Vector2 basePosition
    {
        get { return _basePosition; }
    }

    public PReflector reflector
    {
        get { return _data; }
    }

    public int tmpPosIndex
    {
        get { return _tmpPosIndex; }
    }

    public void Init(DeckChangeWindow window, PReflector data)
    {
        _window = window;
        _data = data;
        _basePosition = this.rectTransform.anchoredPosition;
        // The canvas is cached so drag positions in screen space can be converted to this canvas's
        // coordinates.
        _canvas = TransformCalc.GetParentCanvas(this.rectTransform);
        _tmpPosIndex = data.deckPosIndex;

        // A reflector frame prefab is created as a child for each Init call. Init is meant to run
        // once per panel.
        GameObject obj = Resources.Load<GameObject>("Prefabs/Parts/ReflectorFrame");
        GameObject frameObj = UnityEngine.Object.Instantiate(obj);
        frameObj.transform.SetParent(this.transform);
        frameObj.transform.localPosition = Vector3.zero;
        frameObj.transform.localScale = Vector3.one;

        _frame = frameObj.GetComponent<ReflectorFrame>();
        _frame.SetData(data);
    }

    public void BackToBasePosition()
    {
        MoveTo.Animate(this.gameObject, 0.2f, _basePosition);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Moving the panel to the last sibling draws it above the other panels while it is
        // dragged.
        this.transform.SetAsLastSibling();
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 pos = TransformCalc.ScreenPointToCanvasPosition(_canvas, eventData.position);
        this.rectTransform.anchoredPosition = pos + DRAG_OFFSET;
        Debug.Log(pos);

        // The nearest panel can change on every drag event. Only a change in the target runs the
        // block below, so the slide animation and sound are not restarted each frame.
        DeckChangePanel nearPanel = _window.GetNearPanel(this);

        // 交換対象が変わった場合
        if (nearPanel != _changePanel)
        {
            // 値を交換してたら戻す
            if (_changePanel != null)
            {
                // The old target goes back to its own home, because it is no longer being swapped.
                _changePanel.BackToBasePosition();
                _changePanel = null;
            }

            // 座標を移動
            if (nearPanel != null)
            {
                _changePanel = nearPanel;
                // The new target slides into the dragged panel's home to preview where it would
                // end up.
                MoveTo.Animate(nearPanel.gameObject, 0.2f, _basePosition);
            }
            // The sound plays on any change of target, including moving away from all panels.
            SeDefine.REFLECTOR_SWITCH.Play();
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // A swap happens only when a target is still selected when the drag ends. Releasing far
        // from every panel just returns this panel home.
        if (_changePanel != null)
        {
            int tmp;

            // 座標を交換
            tmp = _tmpPosIndex;
            // Example: dragging the panel with index 0 onto the one with index 2 leaves this panel
            // with 2 and the other with 0.
            _tmpPosIndex = _changePanel._tmpPosIndex;
            _changePanel._tmpPosIndex = tmp;

            // 座標を交換
            Vector2 tmp2 = this.basePosition;
            _basePosition = _changePanel.basePosition;
            // The target has already slid to this panel's old home, so only this panel animates
            // after the swap.
            _changePanel._basePosition = tmp2;

            _changePanel = null;
        }

        this.BackToBasePosition();
    }
}
