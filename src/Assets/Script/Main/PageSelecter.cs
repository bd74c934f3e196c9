/*
 * Runs the main screen: a row of menu buttons over a horizontal strip of pages, one per PageIndex,
 * each loaded on first use and then kept. Awake starts scene, login and battle cache setup and
 * records the buttons' rest height; Start opens stage select behind a waiting window. Menu clicks
 * go through ChangePage, which refuses while a switch runs, for the current page, or while stage
 * select disallows it. ChangePageCoroutine then slides the strip, raises the new button, loads and
 * activates the page, waits out CHANGE_TIME and hides the old page. _changeIndex is INVALID except
 * during a switch.
 */
using UnityEngine;
using BombsParty.SaveData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

//--------------------------------

public class PageSelecter : MonoBehaviour {

    /// <summary>
    /// INVALID is 0, so real pages start at 1, and button and position maths subtract 1 from the
    /// index.
    /// </summary>
    public enum PageIndex {
        INVALID,
        STAGE_SELECT,
        REFLECTOR,
        GACHA,
        SHOP,
    }

    //--------------------------------

    static private readonly Color MENU_COLOR = new Color( 0.19607843f, 1, 0.19607843f );

    //--------------------------------
    [SerializeField]
    private RectTransform _pageParentTransform;
    [SerializeField]
    private RectTransform _menuBase;
    [SerializeField]
    private RectTransform[] _menuBtns;

    /// <summary>
    /// Rest and raised heights for menu buttons; the raised height is 20 units above the first
    /// button's initial y.
    /// </summary>
    private float _menuPosYOff;
    private float _menuPosYOn;

    /// <summary>
    /// Both start as INVALID, the enum default, until the first switch finishes.
    /// </summary>
    private PageIndex _curIndex;
    private PageIndex _changeIndex;
    private const float CHANGE_TIME = 0.6f;
    /// <summary>
    /// Each page sits PAGE_SPAN units to the right of the previous one, and the parent slides left
    /// by the same step.
    /// </summary>
    private const float PAGE_SPAN = 750;
    
    /// <summary>
    /// Sized to the enum count (five) and indexed by (int)PageIndex, so slot 0 for INVALID stays
    /// null.
    /// </summary>
    private MainPageInterface[] _pages = new MainPageInterface[ System.Enum.GetNames( typeof( PageIndex ) ).Length ];

    //--------------------------------

    static public PageSelecter GetInstance() {
        // Returns null when no object carries the tag; PageCommonFunc uses this to tell whether
        // the main screen is up.
        GameObject obj = GameObject.FindGameObjectWithTag( TagName.PageSelector.ToString() );
        if( obj == null ) return null;

        return obj.GetComponent<PageSelecter>();
    }

    public PageIndex curPageIndex { get { return _curIndex; } }

    public bool isChanging { get { return (_changeIndex != PageIndex.INVALID); } }

    //--------------------------------

    void Awake() {
        SceneLoader.OnStartScene();

        // アプリ起動時とログイン画面の2回目開始時にログイン処理が必要なため、メイン画面の開始時にも行うようにした
        LoginFunc.StartLoginCoroutine( LoginFunc.Place.MAIN_PAGE );

        // バトルの初期化を開始
        BattlePrefabCache.StartInitialize();

        // 座標の設定
        _menuPosYOff = _menuBtns[0].anchoredPosition.y;
        _menuPosYOn = _menuPosYOff + 20;

        EnableMenus();

        BgmDefine.MAIN_PAGE.Play( 0.5f );
    }

    void Start() {
        // シナリオ再生時インデックスの削除
        // 戦闘～シナリオ再生中に異常にアプリが終了した場合のため
        MgrUserValue.Set(UserValueKey.SCENARIO_PLAY, 0);

        // 最初は演出を行わずに現れる
        WaitingWindow.Show();
        ChangePage(PageIndex.STAGE_SELECT, () => {
            WaitingWindow.Hide();
        });
    }

    //--------------------------------

    public bool IsSelected( PageIndex index ) {
        // True only when no switch is running and index is the current page.
        return ( _changeIndex == PageIndex.INVALID ) && _curIndex == index;
    }

    //--------------------------------

    public void OnClickMenuStageSelect() {
        if( ChangePage( PageIndex.STAGE_SELECT ) ) {
            SeDefine.BUTTON_SELECT.Play();
        }
    }

    public void OnClickMenuDeck() {
        if( ChangePage( PageIndex.REFLECTOR ) ) {
            SeDefine.BUTTON_SELECT.Play();
        }
    }

    public void OnClickMenuGacha() {
        if( ChangePage( PageIndex.GACHA ) ) {
            SeDefine.BUTTON_SELECT.Play();
        }
    }

    public void OnClickMenuShop() {
        if( ChangePage( PageIndex.SHOP ) ) {
            SeDefine.BUTTON_SELECT.Play();
        }
    }

    //--------------------------------

    private string GetPagePrefabName( PageIndex index ) {
        switch( index ) {
            case PageIndex.STAGE_SELECT:    return "Prefabs/Page/StageSelectPage";
            case PageIndex.REFLECTOR:       return "Prefabs/Page/DeckOrganizePage";
            case PageIndex.GACHA:           return "Prefabs/Page/TreasureBoxPage";
            case PageIndex.SHOP:            return "Prefabs/Page/ItemShopPage";
            default:                        return null;
        }
    }

    public MainPageInterface GetMainPage( PageIndex index ) {
        if( index == PageIndex.INVALID ) return null;

        return _pages[(int)index];
    }

    public IEnumerator LoadMainPageAsync( PageIndex index ) {
        // Each page loads once; later switches reuse the cached instance.
        if( GetMainPage(index) != null ) yield break;

        // 対象の画面プレハブを取得
        var request = Resources.LoadAsync<GameObject>( GetPagePrefabName(index) );
        yield return request;

        GameObject prefab = request.asset as GameObject;
        GameObject obj = Instantiate<GameObject>( prefab );
        obj.transform.SetParent( _pageParentTransform );
        var transform = (RectTransform)obj.transform;
        // The page is placed at (index-1)*PAGE_SPAN. For example, GACHA (3) sits at x = 1500, the
        // offset ChangePageCoroutine later slides the parent to.
        transform.localScale = Vector3.one;

        // ページ幅分ずれた座標に配置する
        transform.anchoredPosition3D = new Vector3( ((int)index - 1) * PAGE_SPAN, 0, 0 );

        _pages[(int)index] = obj.GetComponent<MainPageInterface>();
    }

    public RectTransform GetMenuTransform( PageIndex index ) {
        // _menuBtns follows PageIndex without INVALID, so STAGE_SELECT maps to element 0.
        return _menuBtns[ (int)index - 1 ];
    }

    //--------------------------------

    private void SetMenuState( PageIndex index, bool enable ) {
        // Disabled buttons are tinted gray. Child Texts get MENU_COLOR multiplied by the same
        // tint, so they dim too.
        Color color = enable ? Color.white : Color.gray;

        var transform = GetMenuTransform( index );

        // ボタン
        var button = transform.GetComponent<Button>();
        button.enabled = enable;


        var image = transform.GetComponent<Graphic>();
        image.color = color;


        foreach( Transform child in transform ) {
            // 文字
            var text = child.GetComponent<Text>();
            if (text != null) {
                text.color = (MENU_COLOR * color);
            }
        }
    }

    public void DisableMenus() {
        SetMenuState(PageIndex.STAGE_SELECT, false);
        SetMenuState(PageIndex.REFLECTOR, false);
        SetMenuState(PageIndex.GACHA, false);
        SetMenuState(PageIndex.SHOP, false);
    }

    public void EnableMenus() {
        SetMenuState(PageIndex.STAGE_SELECT, true);
        // Stage select is always enabled; the other three stay off while their tutorial lock
        // holds.
        SetMenuState(PageIndex.REFLECTOR, !TutorialLockHelper.Locked(TutorialLock.MENU_DECK) );
        SetMenuState(PageIndex.GACHA, !TutorialLockHelper.Locked(TutorialLock.MENU_CONTAINER) );
        SetMenuState(PageIndex.SHOP, !TutorialLockHelper.Locked(TutorialLock.MENU_SHOP) );
    }

    //--------------------------------

    private bool ChangePage( PageIndex index, System.Action callback = null ) {
        // Before stage select has loaded this is null, and the enable check is skipped.
        StageSelect stageSelectPage = (StageSelect)GetMainPage( PageIndex.STAGE_SELECT );

        // ステージ選択画面中のみ有効
        if( stageSelectPage != null && ! stageSelectPage.isStageSelectEnable ){
            return false;
        }

        // ページ切り替え中か選択しているページへの切り替えは無効
        if( _changeIndex != PageIndex.INVALID || _curIndex == index ) {
            return false;
        }

        // Setting _changeIndex here, before the coroutine's first frame, makes a second click fail
        // the check above.
        _changeIndex = index;
        StartCoroutine( ChangePageCoroutine( callback ) );
        return true;
    }

    private IEnumerator ChangePageCoroutine( System.Action callback ) {
        // 切り替わるメニューを上に移動
        {
            var transform = GetMenuTransform(_changeIndex);
            var pos = transform.anchoredPosition3D;
            pos.y = _menuPosYOn;
            MoveTo.Animate( transform.gameObject, 0.1f, pos);
        }

        // 表示中のメニューを下に移動
        if( _curIndex != PageIndex.INVALID ) {
            var transform = GetMenuTransform(_curIndex);
            var pos = transform.anchoredPosition3D;
            pos.y = _menuPosYOff;
            MoveTo.Animate( transform.gameObject, 0.1f, pos);
        }

        // ページの切り替え要求
        float startTime = Time.time;
        // The parent moves to -(index-1)*PAGE_SPAN, bringing the target page to x 0; for example,
        // SHOP (4) gives -2250.
        float objPos = PAGE_SPAN * (((int) _changeIndex) - 1 );
        EaseInOut.Animate( _pageParentTransform.gameObject, MoveTo.Create( CHANGE_TIME, new Vector3( -objPos , 0, 0 ) ));

        // 変更先のページを生成して取得
        yield return LoadMainPageAsync( _changeIndex );
        {
            // Loading runs while the slide animates. The page is then activated, and its
            // SwitchToActive is awaited before going on.
            MainPageInterface page = GetMainPage( _changeIndex );
            var obj = page.gameObject;
            obj.SetActive( true );

            yield return page.SwitchToActive();
        }



        // Pads the wait so a switch lasts at least CHANGE_TIME even when loading was quick.
        float usedTime = Time.time - startTime;
        if( usedTime < CHANGE_TIME ) {
            yield return new WaitForSeconds( CHANGE_TIME - usedTime );
        }

        // 前回のページを消す
        {
            // The old page is hidden only after the wait, so it stays visible while sliding out.
            // On the first switch _curIndex is INVALID and GetMainPage returns null.
            MainPageInterface page = GetMainPage( _curIndex );
            if( page != null ) {
                page.gameObject.SetActive( false );
            }
        }




        // Both fields change together here, so IsSelected and isChanging flip at the same moment.
        _curIndex = _changeIndex;
        _changeIndex = PageIndex.INVALID;

        // チュートリアル導線
        TutorialFunc.CheckStartTutorialTalk();


        // 必要であれば、コールバックを呼び出す
        if( callback != null ) {
            // The callback runs last, after the tutorial check; Start uses it to hide the waiting
            // window.
            callback();
        }
    }
}
