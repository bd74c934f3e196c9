/*
 * Dialog for placing a reflector that is not yet in the deck into a deck slot. Panel 0 holds that
 * reflector, and each deck reflector goes into the panel whose index matches its deckPosIndex.
 * Panels swap pending indices among themselves while being dragged. The confirm button copies each
 * panel's pending index into the reflector data, saves it locally without a server call and flags
 * DeckOrganizePage to rebuild. Cancel closes the window without writing anything.
 */
using BombsParty.SaveData;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class DeckChangeWindow : DialogWindowBase
{
    /// <summary>
    /// デッキの反射盤のリスト
    /// 0番目はダミー
    /// </summary>
    [SerializeField] private DeckChangePanel[] _panels;

    /// <summary>
    /// ボタン(キャンセル)
    /// </summary>
    [SerializeField] private DialogButton _btnCancel;

    /// <summary>
    /// ボタン(装備)
    /// </summary>
    [SerializeField] private DialogButton _btnDecide;

    public static DeckChangeWindow Show(PReflector data)
    {
        // Reflectors that are null or already have a positive deckPosIndex get no window, and the
        // caller receives null.
        if (data == null || data.deckPosIndex > 0)
        {
            return null;
        }

        MainCanvas canvas = MainCanvas.GetMainCanvas();
        Action callback = canvas.AddInvalidLayer();

        GameObject obj = Resources.Load<GameObject>("Prefabs/Parts/DeckChangeWindow");
        GameObject winObj = UnityEngine.Object.Instantiate(obj);
        winObj.transform.SetParent(canvas.transform);
        winObj.transform.localPosition = Vector3.zero;
        winObj.transform.localScale = Vector3.one;
        winObj.transform.SetAsLastSibling();

        DeckChangeWindow window = winObj.GetComponent<DeckChangeWindow>();
        window.Open(data, callback);
        return window;
    }

    /// <summary>
    /// デッキの反射盤のリスト
    /// 0番目はダミー
    /// </summary>
    public DeckChangePanel[] panels
    {
        get { return _panels; }
    }

    /// <summary>
    /// ボタン(キャンセル)
    /// </summary>
    public DialogButton btnCancel
    {
        get { return _btnCancel; }
    }

    /// <summary>
    /// ボタン(装備)
    /// </summary>
    public DialogButton btnDecide
    {
        get { return _btnDecide; }
    }

    public void Open(PReflector data, Action callback)
    {
        this.Init(data);
        this.OpenWindow(callback);
    }

    private void Init(PReflector data)
    {
        // Slot 0 holds the reflector being placed. Its pending index starts from its own
        // deckPosIndex, which Show has limited to zero or below.
        _panels[0].Init(this, data);

        foreach (PReflector re in MgrReflector.GetDeckList())
        {
            int index = re.deckPosIndex;
            // Each deck reflector is put at the array index equal to its deckPosIndex. An index
            // beyond the array would throw here.
            _panels[index].Init(this, re);
        }

        DialogSetting.Button btn1 = new DialogSetting.Button
        {
            color = DialogSetting.ButtonColor.GREEN,
            text = "設定完了",
            callback = delegate
            {
                // 交換
                foreach (DeckChangePanel panel in _panels)
                {
                    // Every panel writes back its pending index, including panel 0. If panel 0 was
                    // swapped with slot 2, the new reflector receives 2 and the displaced one
                    // receives panel 0's original index.
                    panel.reflector.deckPosIndex = panel.tmpPosIndex;
                    MgrReflector.Update(panel.reflector, callServer: false);
                }

                // The flag makes the organize page rebuild its list on its next Update.
                DeckOrganizePage.SetUpdateFlag();
            }
        };
        _btnDecide.SetSetting(btn1, this.CloseWindow);

        DialogSetting.Button btn2 = new DialogSetting.Button
        {
            color = DialogSetting.ButtonColor.RED,
            text = "キャンセル",
        };
        _btnCancel.SetSetting(btn2, this.CloseWindow);
    }

    public DeckChangePanel GetNearPanel(DeckChangePanel panel)
    {
        DeckChangePanel min = null;
        // Only panels whose home position is closer than 100 units to the dragged panel count.
        // Farther away, null is returned and no swap target is set.
        float minLength = 100;
        Vector2 pos = panel.rectTransform.anchoredPosition;

        foreach (DeckChangePanel target in _panels)
        {
            // 参照が同じならチェックしない
            if (target == panel) continue;
            // Distance is measured to each target's home position, not to where it is now, so a
            // panel that slid aside can still be found.
            float length = (target.basePosition - pos).magnitude;
            if (length < minLength) { minLength = length; min = target; }
        }

        return min;
    }
}
