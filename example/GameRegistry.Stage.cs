/*
 * Sets up the title and main scenes, plus the stage select page and chapter scrollers they load.
 * The main scene builds the page selector with its four menu buttons and the settings menu. The
 * stage select page turns its named children into a hidden stage panel, a confirm window and a
 * guide message. ReplaceChild swaps a named child for a new component and writes it into the
 * matching field. LoadSprites loads sprites numbered from zero.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;

// タイトル画面 (TopPage) とメイン画面 (StageSelect: PageSelecter と四つのページ、ステージ選択のスクロール画面)
public static partial class GameRegistry
{
    static void RegisterStage()
    {
        // タイトル画面: 画面全体のボタンを押すと TopPage.OnStart
        UnityHost.RegisterScene(SceneLoader.TOP_PAGE, () => {
            var canvas = UnityHost.Create<Canvas>("Canvas");
            var top = UnityHost.Create<TopPage>("TopPage", canvas.transform);
            // The full-screen button is a new object parented under the canvas that calls
            // top.OnStart.
            AddButton(new GameObject("TouchScreen"), top.OnStart).transform.SetParent(canvas.transform, false);
        });

        // メイン画面: 下のメニュー四つでページを切り替える
        UnityHost.RegisterScene(SceneLoader.MAIN_PAGE, () => {
            var canvas = UnityHost.Create<Canvas>("Canvas");
            // The current value is saved and restored, so only the PageSelecter is created with a
            // length of 4.
            int arrayLength = UnityHost.defaultArrayLength;
            UnityHost.defaultArrayLength = 4;
            var selecter = UnityHost.Create<PageSelecter>("PageSelecter", canvas.transform);
            UnityHost.defaultArrayLength = arrayLength;
            selecter.tag = TagName.PageSelector.ToString();
            BuildSettingMenu(canvas.transform);
            string[] names = { "MenuStageSelect", "MenuDeck", "MenuGacha", "MenuShop" };
            UnityEngine.Events.UnityAction[] actions = {
                selecter.OnClickMenuStageSelect, selecter.OnClickMenuDeck, selecter.OnClickMenuGacha, selecter.OnClickMenuShop };
            for (int i = 0; i < names.Length; i++) {
                // The enum value is i + 1, so i = 0 to 3 maps to PageIndex 1 to 4. names and
                // actions must keep the same order and length.
                var menu = selecter.GetMenuTransform((PageSelecter.PageIndex)(i + 1));
                menu.name = names[i];
                menu.gameObject.AddComponent<Image>();
                AddButton(menu.gameObject, actions[i]);
                // Each menu shows its own object name as its label.
                UnityHost.Create<Text>("Text", menu).text = names[i];
            }
            // Runs after the menus are set up and places the container timer under the GACHA menu.
            BuildMenuTreasureBoxInfo(selecter);
        });

        // ページ (PageSelecter.GetPagePrefabName)
        UnityHost.RegisterPrefab("Prefabs/Page/StageSelectPage", BuildStageSelectPage);
        // (リフレクター編成・格納庫・ショップのページは GameRegistry.Pages)

        // 章ごとのステージ選択スクロール画面 (StageListDefine.prefabName)
        UnityHost.RegisterPrefab("Prefabs/StageSelect/StageScroller1", () => BuildStageScroller(1));
        // The chapter number picks both the object name and the background, so 2 gives
        // StageScroller2 and Sprites/StageSelect/Bg2.
        UnityHost.RegisterPrefab("Prefabs/StageSelect/StageScroller2", () => BuildStageScroller(2));

        // ランクアップと新しいステージの花火
        UnityHost.RegisterPrefab("Particle/MiniHanabiForStageSelect", () => UnityHost.Create<ParticleSystem>("MiniHanabiForStageSelect").gameObject);
    }

    static GameObject BuildStageSelectPage()
    {
        var page = UnityHost.Create<StageSelect>("StageSelectPage");
        page.transform.Find("_buttonPrev").GetComponent<Button>().onClick.AddListener(page.OnButtonPrev);
        page.transform.Find("_buttonNext").GetComponent<Button>().onClick.AddListener(page.OnButtonNext);
        page.transform.Find("_roadImage").gameObject.AddComponent<Image>();
        // The road image gets its Image component but starts hidden.
        page.transform.Find("_roadImage").gameObject.SetActive(false);

        // ステージパネルの元 (StageSelect が複製して並べる)
        var panel = ReplaceChild<StagePanel>(page, "_stagePanelBase");
        // Removes the panel's own _stageSelect child; its field is then pointed at this page.
        Object.DestroyImmediate(panel.transform.Find("_stageSelect").gameObject);
        SetField(panel, "_stageSelect", page);
        // Loads StagePanel0 to StagePanel9, numbered from 0 unlike LoadSpritesFromOne.
        SetField(panel, "_panelSprites", LoadSprites("Sprites/StageSelect/StagePanel", 10));
        for (int i = 0; i < 3; i++) {
            panel.transform.Find("_rankImages" + i).SetParent(panel.transform.Find("_rankPanel"), false);
        }
        // The panel is hidden so it is not itself shown on the page.
        panel.gameObject.SetActive(false);

        // ステージ確認ウィンドウ: ステージ、アイテム、バッテリー
        var confirm = page.confirmWindow;
        confirm.tag = TagName.StageConfirmWindow.ToString();
        SetField(confirm, "_victoryCondSprites", LoadSprites("Sprites/StageSelect/VictoryCond", 5));
        confirm.buttonStart.onClick.AddListener(confirm.OnStart);
        confirm.buttonClose.onClick.AddListener(confirm.OnClose);
        confirm.transform.Find("_buttonScenario").GetComponent<Button>().onClick.AddListener(confirm.OnScenario);
        confirm.transform.Find("_buttonVictoryCond").GetComponent<Button>().onClick.AddListener(confirm.OnClickVictoryCond);
        AddButton(new GameObject("ButtonRanking"), confirm.OnClickRanking).transform.SetParent(confirm.transform, false);
        AddButton(new GameObject("ButtonDeckInfo"), confirm.OnClickDeckInfo).transform.SetParent(confirm.transform, false);
        int arrayLength = UnityHost.defaultArrayLength;
        // The saved length is restored after the battery, so only StageBattery is created with
        // MAX_LIFE.
        UnityHost.defaultArrayLength = BombsParty.SaveData.PUserData.MAX_LIFE;
        UnityHost.Create<StageBattery>("StageBattery", confirm.transform);
        UnityHost.defaultArrayLength = arrayLength;

        // 案内メッセージ
        var guide = page.transform.Find("_guideMessage").GetComponent<GuideMessage>();
        guide.transform.Find("_button").GetComponent<Button>().onClick.AddListener(guide.OnClickButton);
        return page.gameObject;
    }

    static GameObject BuildStageScroller(int chapter)
    {
        var scroller = UnityHost.Create<StageScroller>("StageScroller" + chapter);
        scroller.gameObject.AddComponent<TransformGesture>();
        scroller.gameObject.AddComponent<PressGesture>();
        // Resources.Load returns null when the sprite is missing.
        scroller.transform.Find("_bgImage").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/StageSelect/Bg" + chapter);
        ((RectTransform)scroller.transform.Find("_viewportTransform")).sizeDelta = new Vector2(750, 1334);
        var content = scroller.contentTransform;
        content.sizeDelta = new Vector2(750, 1334);
        // Both point holders move under the content, so they move with it.
        scroller.stagePoints.SetParent(content, false);
        scroller.loadPoints.SetParent(content, false);

        // ステージパネルを置く位置 (これより多いステージは同じ並びを上に繰り返す)
        Vector2[] points = { new Vector2(0, 0), new Vector2(-200, 250), new Vector2(150, 450), new Vector2(-100, 700), new Vector2(200, 900) };
        // Creates Point1 to Point5 at the positions listed above.
        for (int i = 0; i < points.Length; i++) {
            var point = UnityHost.Create<RectTransform>("Point" + (i + 1), scroller.stagePoints);
            point.anchoredPosition = points[i];
        }
        return scroller.gameObject;
    }

    // スプライトの並び (絵は空の代役)
    static Sprite[] LoadSprites(string path, int num)
    {
        var sprites = new Sprite[num];
        for (int i = 0; i < num; i++) {
            // Names run from path0, so 10 gives StagePanel0 to StagePanel9.
            sprites[i] = Resources.Load<Sprite>(path + i);
        }
        return sprites;
    }

    // ホストが作った field の子を、コンポーネント T の付いた同じ名前の子に差し替える
    static T ReplaceChild<T>(Component owner, string field) where T : Component
    {
        // The old child is found before a new one with the same name is created, so Find cannot
        // return the new one.
        var old = owner.transform.Find(field);
        var made = UnityHost.Create<T>(field, owner.transform);
        var info = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        // Stores the GameObject when the field is declared as GameObject and the component
        // otherwise. The field must exist, or GetField returns null.
        SetField(owner, field, info.FieldType == typeof(GameObject) ? (object)made.gameObject : made);
        // The old child is removed only after the field points at the new one.
        if (old != null) Object.DestroyImmediate(old.gameObject);
        return made;
    }
}
