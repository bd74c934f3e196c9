/*
 * One cell of the deck organize grid. SetReflector stores the reflector id and shows the frame,
 * exp bar and in-deck marker only when the player owns that reflector. The mReflector and
 * pReflector properties look the data up again on every access, so they reflect the current saved
 * state. Selecting an owned cell opens ReflectorParams in deck mode.
 */
using UnityEngine;
using UnityEngine.UI;
using BombsParty.SaveData;

/// <summary>
/// 編成画面のパーツ(反射盤)
/// </summary>
public class DeckReflectorPanel : MonoBehaviour
{
    /// <summary>
    /// フレーム
    /// </summary>
    [SerializeField] private ReflectorFrame _frame;

    /// <summary>
    /// EXPバー
    /// </summary>
    [SerializeField] private ExpBar _expBar;

    /// <summary>
    /// 編成中のレイヤー
    /// </summary>
    [SerializeField] private Image _inDeckLayer;

    [SerializeField] private DeckOrganizePage _page;

    /// <summary>
    /// 反射盤ID
    /// </summary>
    private int _reflectorId;

    public int reflectorId
    {
        get { return _reflectorId; }
    }

    public MReflector mReflector
    {
        // Looked up from the master data each time, not cached.
        get { return MasterData.GetMReflector(_reflectorId); }
    }

    public PReflector pReflector
    {
        get { return MgrReflector.Get(this.mReflector); }
    }

    void Awake()
    {
    }

    /// <summary>
    /// 準備
    /// </summary>
    public void SetReflector(PReflector pData, MReflector mData)
    {
        _reflectorId = mData.reflectorId;
        bool hasData = (pData != null);

        _frame.gameObject.SetActive(hasData);
        _expBar.gameObject.SetActive(hasData);
        // Set from ownership first, then narrowed at the end of the method to only reflectors
        // whose deckPosIndex is positive.
        _inDeckLayer.gameObject.SetActive(hasData);

        // Unowned reflectors keep their id but show nothing else.
        if (hasData == false) return;

        _frame.SetData(pData);

        int value = pData.GetNextLevelNeedExp();
        _expBar.SetValue(pData.havingNum, value);
        _inDeckLayer.gameObject.SetActive(pData.deckPosIndex > 0);
    }

    /// <summary>
    /// 選択した時
    /// </summary>
    public void OnSelect()
    {
        // The owned data is read again at click time. A reflector that is not owned gives no sound
        // and no dialog.
        PReflector reflector = MgrReflector.Get(this.mReflector);

        if (reflector == null) return;

        SeDefine.BUTTON_SELECT.Play();
        // Deck mode adds the edit and upgrade buttons to the dialog.
        ReflectorParams.Show(reflector, isDeck: true);
    }
}
