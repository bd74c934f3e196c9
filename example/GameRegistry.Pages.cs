/*
 * Builds the battle result scene and the reflector, container, shop and window prefabs opened from
 * the main screen. Each builder creates its root component with UnityHost.Create, then looks up
 * children by serialized field name to reparent them. It also writes layout numbers through
 * SetField and attaches Buttons to the component's handlers. UnityHost.defaultArrayLength is
 * changed around some Create calls and set back to 3 right after, so the other value is in effect
 * for that one call only. AddWindowButtons finishes most windows by wiring every dialog button
 * and, when asked, a close button.
 */
using UnityEngine;
using UnityEngine.UI;
using BombsParty.Page.BattleResult;

// バトルリザルト画面 (BattleResult) と、メイン画面のリフレクター編成・格納庫・ショップのページと、そこから開くウィンドウ
public static partial class GameRegistry
{
    static void RegisterPages()
    {
        // The scene builder runs when the scene is requested; the lines below register prefab
        // factories.
        UnityHost.RegisterScene(SceneLoader.BATTLE_RESULT, BuildBattleResultScene);
        UnityHost.RegisterPrefab("Prefabs/Parts/BattleResultImage", BuildBattleResultImage);
        UnityHost.RegisterPrefab("Prefabs/Parts/RareItemWindow", () => UnityHost.Create<RareItemWindow>("RareItemWindow").gameObject);

        // ページ (PageSelecter.GetPagePrefabName; ステージ選択ページは GameRegistry.Stage)
        UnityHost.RegisterPrefab("Prefabs/Page/DeckOrganizePage", BuildDeckOrganizePage);
        UnityHost.RegisterPrefab("Prefabs/Page/TreasureBoxPage", BuildTreasureBoxPage);
        UnityHost.RegisterPrefab("Prefabs/Page/ItemShopPage", BuildItemShopPage);

        // リフレクター
        UnityHost.RegisterPrefab("Prefabs/Parts/ReflectorFrame", () => UnityHost.Create<ReflectorFrame>("ReflectorFrame").gameObject);
        // ReflectorParams gets no close button and UpgradeConfirm gets one. Both are created while
        // the array length is 2.
        UnityHost.RegisterPrefab("Prefabs/Parts/ReflectorParams", () => AddWindowButtons(CreateParamWindow<ReflectorParams>("ReflectorParams"), false));
        UnityHost.RegisterPrefab("Prefabs/Parts/UpgradeConfirm", () => AddWindowButtons(CreateParamWindow<UpgradeConfirm>("UpgradeConfirm"), true));
        UnityHost.RegisterPrefab("Prefabs/Parts/DeckChangeWindow", BuildDeckChangeWindow);
        UnityHost.RegisterPrefab("Prefabs/Parts/DeckInfoWindow", () => {
            var window = UnityHost.Create<DeckInfoWindow>("DeckInfoWindow");
            // The spacing values are written by field name; DeckOrganizePage uses the same 170 and
            // 200.
            SetField(window, "_widthSpan", 170);
            SetField(window, "_heightSpan", 200);
            // The _base slot is made clickable and calls slot.OnSelect.
            var slot = window.transform.Find("_base").GetComponent<DeckReflectorRegular>();
            AddButton(slot.gameObject, slot.OnSelect);
            return AddWindowButtons(window, true);
        });

        // コンテナ
        UnityHost.RegisterPrefab("Prefabs/Parts/ContainerWindow", () => {
            var window = UnityHost.Create<ContainerWindow>("ContainerWindow");
            // Moves _fixNumTexts0, _fixNumTexts1 and _fixNumTexts2 under _fixFrame.
            for (int i = 0; i < 3; i++) {
                window.transform.Find("_fixNumTexts" + i).SetParent(window.transform.Find("_fixFrame"), false);
            }
            window.transform.Find("_warningText").SetParent(window.transform.Find("_warningFrame"), false);
            return AddWindowButtons(window, false);
        });
        UnityHost.RegisterPrefab("Prefabs/Gacha/GachaOpenWindow", () => {
            var window = UnityHost.Create<GachaOpenWindow>("GachaOpenWindow");
            // The RawImage is added to the window's own object.
            window.gameObject.AddComponent<RawImage>();
            return window.gameObject;
        });
    }

    // 結果: スコア、ランク、コンテナ、ランキング、次へ・もう一度・詳細・投稿のボタン
    static void BuildBattleResultScene()
    {
        var canvas = UnityHost.Create<Canvas>("Canvas");
        // The length is 2 only while the page is created, then goes back to 3.
        UnityHost.defaultArrayLength = 2;
        var page = UnityHost.Create<BattleResultPage>("BattleResultPage", canvas.transform);
        UnityHost.defaultArrayLength = 3;
        // Loads Sprites/BattleResult/Rank1 to Rank4, since LoadSpritesFromOne numbers from 1.
        SetField(page, "_rankImageSprites", LoadSpritesFromOne("Sprites/BattleResult/Rank", 4));
        page.transform.Find("_buttonNext").GetComponent<Button>().onClick.AddListener(page.OnNext);
        page.transform.Find("_buttonRetry").GetComponent<Button>().onClick.AddListener(page.OnRetry);
        // Each new button starts at the root and is then parented under the page.
        AddButton(new GameObject("ButtonScoreDetails"), page.OnScoreDetails).transform.SetParent(page.transform, false);
        AddButton(new GameObject("ButtonDeckDetails"), page.OnDeckDetails).transform.SetParent(page.transform, false);
        AddButton(new GameObject("ButtonTwitter"), page.OnClickTwitter).transform.SetParent(page.transform, false);
        AddButton(new GameObject("ButtonFacebook"), page.OnClickFacebook).transform.SetParent(page.transform, false);
        var reward = page.transform.Find("_rewardInfo").GetComponent<RewardInfoFrame>();
        reward.transform.Find("_button").GetComponent<Button>().onClick.AddListener(reward.OnUnlock);
        // Moves the label under the button so it sits inside it.
        reward.transform.Find("_buttonText").SetParent(reward.transform.Find("_button"), false);
        // The scene and BattleResultImage share this ranking setup.
        BuildRanking(page.transform.Find("_ranking"));
    }

    // 投稿用の画像 (リザルトの写し)
    static GameObject BuildBattleResultImage()
    {
        var image = UnityHost.Create<BattleResultImage>("BattleResultImage");
        SetField(image, "_renderTexture", new RenderTexture());
        BuildRanking(image.transform.Find("_ranking"));
        return image.gameObject;
    }

    // ランキングの表示は読み込みが終わるまで隠れている
    static void BuildRanking(Transform ranking)
    {
        var view = ranking.Find("_rankingView");
        // All three ranking rows and the player's own row move under _rankingView before it is
        // deactivated, so hiding the view hides all four together.
        foreach (var name in new[] { "_ranking1", "_ranking2", "_ranking3", "_rankingMine" }) {
            ranking.Find(name).SetParent(view, false);
        }
        view.gameObject.SetActive(false);
    }

    // リフレクター編成: 全リフレクターのパネル (押すと詳細)、デッキ情報ボタン
    static GameObject BuildDeckOrganizePage()
    {
        var page = UnityHost.Create<DeckOrganizePage>("DeckOrganizePage");
        SetField(page, "_widthSpan", 170);
        SetField(page, "_heightSpan", 200);
        var panel = page.transform.Find("_panelBase").GetComponent<DeckReflectorPanel>();
        // Removes the panel's own _page child and points its _page field at this page.
        ReplaceChildWith(panel, "_page", page);
        AddButton(panel.gameObject, panel.OnSelect);
        AddButton(new GameObject("ButtonDeckInfo"), page.OnClickDeckInfo).transform.SetParent(page.transform, false);
        return page.gameObject;
    }

    // 格納庫: コンテナの枠 (押すと開錠・時短・開封)、失敗コンテナの枠、時刻が使えない時の警告
    static GameObject BuildTreasureBoxPage()
    {
        var page = UnityHost.Create<TreasureBoxPage>("TreasureBoxPage");
        SetField(page, "_heightSpan", 200);
        var panel = page.transform.Find("_panelBase").GetComponent<TreasureBoxPanel>();
        AddButton(panel.gameObject, panel.OnSelect);
        var extra = page.transform.Find("_panelFailedBox").GetComponent<TreasureBoxPanelExtra>();
        AddButton(extra.gameObject, extra.OnSelect);
        // The failed-box panel starts inactive, after its button has been attached.
        extra.gameObject.SetActive(false);
        // Moves the warning text into the warning panel.
        page.transform.Find("_warningText").SetParent(page.transform.Find("_warningPanel"), false);
        return page.gameObject;
    }

    // ショップ: 棚 (期間限定と通常) ごとの商品パネル (押すと購入確認)、法律の表記へのリンク
    static GameObject BuildItemShopPage()
    {
        var page = UnityHost.Create<ShopItemListPage>("ItemShopPage");
        SetField(page, "_heightSpan", 40);
        // A new Content object holds both shelves and the info links, in that order.
        var content = UnityHost.Create<RectTransform>("Content", page.transform);
        foreach (var name in new[] { "_frameLimited", "_frameBase" }) {
            var frame = page.transform.Find(name).GetComponent<ShopItemFrame>();
            frame.transform.SetParent(content, false);
            ((RectTransform)frame.transform).sizeDelta = new Vector2(700, 300);
            SetField(frame, "_baseY", 80);
            SetField(frame, "_heightSpan", 220);
            SetField(frame, "_widthSpan", 220);
            SetField(frame, "_colsPerLine", 3);
            var panel = frame.transform.Find("_panelBase").GetComponent<ShopItemPanel>();
            // Each shelf's _panelBase calls OnTapped when clicked.
            AddButton(panel.gameObject, panel.OnTapped);
        }
        var links = page.transform.Find("_infoLinks");
        // Moved after the frames, so the links become Content's last child.
        links.SetParent(content, false);
        AddButton(new GameObject("ButtonTokushoho"), page.OnClickLinkToTokushoho).transform.SetParent(links, false);
        AddButton(new GameObject("ButtonShikin"), page.OnClickLinkToShikin).transform.SetParent(links, false);
        return page.gameObject;
    }

    // デッキ変更: 0 番が入れるリフレクター、1～4 番がデッキの位置。ドラッグで入れ替える
    static GameObject BuildDeckChangeWindow()
    {
        // One more than DECK_NUM: panel 0 plus one panel per deck position.
        UnityHost.defaultArrayLength = MgrReflector.DECK_NUM + 1;
        var window = UnityHost.Create<DeckChangeWindow>("DeckChangeWindow");
        UnityHost.defaultArrayLength = 3;
        for (int i = 0; i < window.panels.Length; i++) {
            var rt = window.panels[i].rectTransform;
            // Panel 0 sits above at (0, 300), and the others are 132 apart on y = -100. With
            // panels 1 to 4, x is -198, -66, 66 and 198, centred on 0.
            rt.anchoredPosition = i == 0 ? new Vector2(0, 300) : new Vector2(-330 + 132 * i, -100);
            window.panels[i].name = "DeckPanel" + i;
        }
        return AddWindowButtons(window, false);
    }

    // メイン画面の格納庫メニュー: 次に開錠が終わるコンテナの残り時間
    static void BuildMenuTreasureBoxInfo(PageSelecter selecter)
    {
        // Called from the main page scene, which creates the info under the GACHA menu entry.
        var info = UnityHost.Create<MenuTreasureBoxInfo>("MenuTreasureBoxInfo", selecter.GetMenuTransform(PageSelecter.PageIndex.GACHA));
        info.transform.Find("_timeText").SetParent(info.transform.Find("_timePanel"), false);
    }

    // リフレクターの詳細 (反射回数などの欄は値が二つまで)
    static T CreateParamWindow<T>(string name) where T : DialogWindowBase
    {
        // The length is 2 only while T is created, then goes back to 3.
        UnityHost.defaultArrayLength = 2;
        var window = UnityHost.Create<T>(name);
        UnityHost.defaultArrayLength = 3;
        return window;
    }

    // ウィンドウのボタン (DialogButton などは押されると OnButtonClick)。閉じるボタンのあるものは OnClickCloseButton
    static GameObject AddWindowButtons(DialogWindowBase window, bool withClose)
    {
        // The true argument includes inactive children, so every DialogButton, DialogButtonStone
        // and DialogButtonTimeShorten in the window gets a Button, not just the first.
        foreach (var button in window.GetComponentsInChildren<DialogButton>(true)) {
            AddButton(button.gameObject, button.OnButtonClick);
        }
        foreach (var button in window.GetComponentsInChildren<DialogButtonStone>(true)) {
            AddButton(button.gameObject, button.OnButtonClick);
        }
        foreach (var button in window.GetComponentsInChildren<DialogButtonTimeShorten>(true)) {
            AddButton(button.gameObject, button.OnButtonClick);
        }
        if (withClose) {
            // The close button is a new child of the window and calls OnClickCloseButton.
            AddButton(new GameObject("ButtonClose"), window.OnClickCloseButton).transform.SetParent(window.transform, false);
        }
        // Returns the GameObject so the call can end a prefab factory directly.
        return window.gameObject;
    }

    static Sprite[] LoadSpritesFromOne(string path, int num)
    {
        var sprites = new Sprite[num];
        for (int i = 0; i < num; i++) {
            // Names run from path1 to path plus num, for example Rank1 to Rank4. Resources.Load
            // returns null for a missing sprite, leaving that slot null.
            sprites[i] = Resources.Load<Sprite>(path + (i + 1));
        }
        return sprites;
    }
}
