/*
 * Builds the grid of every reflector in the master data on the deck organize screen, with owned
 * ones filled in and unowned ones blank. Rebuilding runs as a coroutine from Update whenever the
 * dirty flag is set, and the _updating flag keeps only one rebuild running at a time. Other
 * screens request a rebuild through the static SetUpdateFlag, which reaches the instance recorded
 * in Awake. Panels are pooled, laid out row by row from the hidden template's position, and
 * thumbnails of owned reflectors are loaded before their panels are filled.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using BombsParty.SaveData;

/// <summary>
/// 反射盤編成画面
/// </summary>
public class DeckOrganizePage : MonoBehaviour, MainPageInterface
{
    /// <summary>
    /// 横幅
    /// </summary>
    [SerializeField] private int _widthSpan;

    /// <summary>
    /// 高さ幅
    /// </summary>
    [SerializeField] private int _heightSpan;

    /// <summary>
    /// 列数
    /// </summary>
    [SerializeField] private int _colsPerLine = 4;

    // ------------------------------------------------

    /// <summary>
    /// パネルのプレハブ
    /// </summary>
    [SerializeField] private DeckReflectorPanel _panelBase;

    /// <summary>
    /// 所持数テキスト
    /// </summary>
    [SerializeField] private Text _havingInfo;

    // ------------------------------------------------

    /// <summary>
    /// 生成したDeckReflectorPanelのリスト
    /// </summary>
    private List<DeckReflectorPanel> _panelList = new List<DeckReflectorPanel>();

    /// <summary>
    /// 更新フラグ
    /// </summary>
    private bool _dirty = true;

    /// <summary>
    /// True while a rebuild coroutine runs. A SetUpdateFlag call during a run leaves _dirty set, so
    /// another rebuild starts after the current one ends.
    /// </summary>
    private bool _updating;

    /// <summary>
    /// Set in Awake. While no page has woken yet, SetUpdateFlag has no effect.
    /// </summary>
    private static DeckOrganizePage s_instance;

    public static void SetUpdateFlag()
    {
        if (s_instance != null)
        {
            s_instance._dirty = true;
        }
    }

    public List<DeckReflectorPanel> panelList
    {
        get { return _panelList; }
    }

    void Awake()
    {
        s_instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // The template panel is hidden, because its copies are used for display and it only
        // supplies the start position and scale.
        _panelBase.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (_dirty && !_updating)
        {
            // The flag is cleared before the coroutine starts, so a request that arrives
            // mid-rebuild is kept for the next pass.
            _dirty = false;
            _updating = true;
            StartCoroutine(this.CheckUpdateView());
        }
    }

    public IEnumerator SwitchToActive()
    {
        return null;
    }

    private IEnumerator CheckUpdateView()
    {
        yield return UpdateCardListView();
        _updating = false;
    }

    private IEnumerator UpdateCardListView()
    {
        // 使わないパネルを停止させる
        foreach (DeckReflectorPanel panel in _panelList)
        {
            // Every pooled panel is hidden first.
            panel.gameObject.SetActive(false);
        }

        //持っている反射盤数
        int havingNum = MgrReflector.GetArrayCount();

        //反射盤の総数
        int totalNum = MasterData.GetMReflectorList().Count;

        // Shown as owned count over total count.
        _havingInfo.text = havingNum + " / " + totalNum;

        Vector3 posBase = _panelBase.transform.GetComponent<RectTransform>().anchoredPosition3D;
        Vector3 scale = _panelBase.transform.localScale;

        int i = 0;

        foreach (MReflector rData in MasterData.GetMReflectorList())
        {
            PReflector pData = MgrReflector.Get(rData);

            // 画像を読み込む
            if (pData != null)
            {
                string spritePath = SpriteLoadFunc.GetReflectorThumbnailPath(rData);
                if (SpriteLoadFunc.IsLoaded(spritePath) == false)
                {
                    // Only thumbnails of owned reflectors that are not already loaded are loaded,
                    // one at a time, and the loop waits for each before filling its panel.
                    yield return SpriteLoadFunc.LoadAsync(spritePath);
                }
            }
            // パネルを取得する
            DeckReflectorPanel panel = PageCommonFunc.GetPooledObject(_panelList, _panelBase);

            panel.SetReflector(pData, rData);

            Vector3 pos = posBase;
            // Grid position from the running index. With 4 columns, index 5 lands in column 1 of
            // row 1: one widthSpan to the right and one heightSpan down.
            pos.x += _widthSpan * (i % _colsPerLine);
            pos.y -= _heightSpan * (i / _colsPerLine);

            RectTransform rt = (RectTransform)panel.transform;
            rt.anchoredPosition3D = pos;
            rt.localScale = scale;
            i++;
        }
    }

    /// <summary>
    /// デッキ情報ボタン
    /// </summary>
    public void OnClickDeckInfo()
    {
        SeDefine.BUTTON_SELECT.Play();

        DeckInfoWindow.Show();
    }

    #region MainPageInterface members

    GameObject MainPageInterface.gameObject { get { return this.gameObject; } }

    #endregion
}
