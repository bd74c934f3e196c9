/*
 * Builds the talk and prologue windows, the tutorial gesture images, and the configure, help and
 * settings menus. BuildTalkWindow creates its actors and message windows and wires the selection,
 * popup and skip buttons. It then moves every visible part under the _canvas child by name, so any
 * rename must happen before that move. The configure, help and settings builders use
 * AddChildButton to add a named button object under their owner.
 */
using UnityEngine;
using UnityEngine.UI;

// 会話 (TalkWindow、プロローグ、操作ガイド) と設定 (設定メニュー、ユーザー設定、ヘルプ)
public static partial class GameRegistry
{
    static void RegisterTalk()
    {
        UnityHost.RegisterPrefab("Prefabs/Talk/TalkWindow", BuildTalkWindow);
        UnityHost.RegisterPrefab(TalkFunc.PREFAB_PROLOGUE_WINDOW, BuildPrologueWindow);

        // 会話中の操作ガイド (TalkMotionGuide): 指の動きの絵だけ
        foreach (string name in new[] { "SwipeDown", "SwipeUp", "SingleTap", "SingleTapForCanvas" }) {
            // Each image object is named after the last part of its path.
            UnityHost.RegisterPrefab("Prefabs/Tutorial/" + name, () => UnityHost.Create<Image>(name).gameObject);
        }

        UnityHost.RegisterPrefab("Prefabs/Parts/ConfigureWindow", () => {
            var window = UnityHost.Create<ConfigureWindow>("ConfigureWindow");
            // The toggle passes a bool that the lambda ignores, which adapts it to the
            // parameterless OnToggleEnergy.
            window.transform.Find("_toggleEnergy").GetComponent<Toggle>().onValueChanged.AddListener(isOn => window.OnToggleEnergy());
            AddChildButton(window, "ButtonChangeName", window.OnClickChangeName);
            AddChildButton(window, "ButtonTos", window.OnClickTos);
            AddChildButton(window, "ButtonPrivacyPolicy", window.OnClickPrivacyPolicy);
            AddChildButton(window, "ButtonCredit", window.OnClickCredit);
            AddChildButton(window, "ButtonClose", window.OnClickCloseButton);
            return window.gameObject;
        });

        UnityHost.RegisterPrefab("Prefabs/Parts/HelpWindow", () => {
            var window = UnityHost.Create<HelpWindow>("HelpWindow");
            AddChildButton(window, "ButtonLeft", window.OnButtonLeft);
            AddChildButton(window, "ButtonRight", window.OnButtonRight);
            AddChildButton(window, "ButtonClose", window.OnClickCloseButton);
            return window.gameObject;
        });
    }

    // 会話ウインドウ: 背景、キャラクター (通常3人と通信1人)、吹き出し (左、右、叫び)、選択肢、ポップアップ、スキップ
    static GameObject BuildTalkWindow()
    {
        var window = UnityHost.Create<TalkWindow>("TalkWindow");
        window.tag = TagName.TalkWindow.ToString();
        var canvas = window.transform.Find("_canvas");
        ((RectTransform)canvas).sizeDelta = new Vector2(720, 1280);

        var bg = window.transform.Find("_bgImage");
        bg.gameObject.AddComponent<Image>();
        // A Next image is created under the background.
        UnityHost.Create<Image>("Next", bg);

        // キャラクターは一つの入れ物の中で話し手を前に並べ替える (ActorModelBase.SetTalkActive)
        var actorParent = UnityHost.Create<RectTransform>("Actors", window.transform);
        // Four slots: indices 0 to 2 hold ActorModel and index 3 holds the ActorModelCall.
        var actors = new ActorModelBase[4];
        for (int i = 0; i < 3; i++) {
            actors[i] = UnityHost.Create<ActorModel>("Actor" + i, actorParent);
        }
        actors[3] = UnityHost.Create<ActorModelCall>("ActorCall", actorParent);
        SetField(window, "_actors", actors);

        // The message windows are created under the window and written into their fields by name.
        // The reparenting loop below finds them by these names.
        SetField(window, "_msgWindowLeft", UnityHost.Create<MsgWindow>("MsgWindowLeft", window.transform));
        SetField(window, "_msgWindowRight", UnityHost.Create<MsgWindow>("MsgWindowRight", window.transform));
        SetField(window, "_msgWindowShout", UnityHost.Create<MsgWindowShout>("MsgWindowShout", window.transform));

        var select = window.transform.Find("_selectMode");
        int num = 0;
        foreach (SelectButton button in select.GetComponentsInChildren<SelectButton>(true)) {
            // Pre-increment numbers the buttons from 1, in GetComponentsInChildren order, inactive
            // ones included.
            button.name = "Select" + (++num);
            AddButton(button.gameObject, button.OnTapped);
        }

        var popup = window.transform.Find("_popup");
        // Renamed so the loop below can find it as Popup.
        popup.name = "Popup";
        UnityHost.Create<Image>("Image", popup);
        AddButton(popup.gameObject, popup.GetComponent<TalkPopup>().OnClick);

        window.transform.Find("_highlight").gameObject.AddComponent<Image>();

        var skip = window.transform.Find("_skipButton");
        // Renamed for the same loop. Its _talkWindow child is then removed and the field is
        // pointed at this window.
        skip.name = "SkipButton";
        Object.DestroyImmediate(skip.Find("_talkWindow").gameObject);
        SetField(skip.GetComponent<SkipButton>(), "_talkWindow", window);
        AddButton(skip.gameObject, skip.GetComponent<SkipButton>().OnTapped);

        // 画面の部品はキャンバスの下 (ゲームの処理待ちではキャンバスごと隠れる)
        foreach (string part in new[] { "_bgImage", "_effectLayer", "Actors", "_highlight",
                                        "MsgWindowLeft", "MsgWindowRight", "MsgWindowShout", "_selectMode", "Popup",
                                        "_header", "_footer", "_bgNameImage", "_stageName", "SkipButton" }) {
            // Every name must exist directly under the window at this point, or Find returns null
            // and SetParent throws.
            window.transform.Find(part).SetParent(canvas, false);
        }
        return window.gameObject;
    }

    // プロローグ: 3行ずつ文字が浮かび、タップで次へ
    static GameObject BuildPrologueWindow()
    {
        var window = UnityHost.Create<PrologueWindow>("PrologueWindow");
        ((RectTransform)window.transform.Find("_canvas")).sizeDelta = new Vector2(720, 1280);
        // 画面に散らす黒い汚れ (プレハブの外の絵)
        var garbage = UnityHost.Create<Image>("Garbage");
        Object.DestroyImmediate(window.transform.Find("_effectGarbage").gameObject);
        // After the old child is removed, the field holds the new image's GameObject.
        SetField(window, "_effectGarbage", garbage.gameObject);
        return window.gameObject;
    }

    // 設定メニュー (メイン画面の上): 開閉ボタンとユーザー設定、ヘルプ、音量設定、タイトルへ
    static SettingMenu BuildSettingMenu(Transform parent)
    {
        var menu = UnityHost.Create<SettingMenu>("SettingMenu", parent);
        // Float literals written by name: 400 when open, 80 when closed.
        SetField(menu, "_openHeight", 400f);
        SetField(menu, "_closeHeight", 80f);
        var open = menu.transform.Find("_openButton");
        open.name = "ButtonSettingOpen";
        // The rename does not change the reference, so the listener still goes onto the same
        // button.
        open.GetComponent<Button>().onClick.AddListener(menu.OnClickOpen);
        AddChildButton(menu, "ButtonUserSetting", menu.OnClickUserSetting);
        AddChildButton(menu, "ButtonHelp", menu.OnClickHelp);
        AddChildButton(menu, "ButtonSoundSetting", menu.OnClickSoundSetting);
        AddChildButton(menu, "ButtonExit", menu.OnClickExit);
        return menu;
    }

    static void AddChildButton(Component owner, string name, UnityEngine.Events.UnityAction onClick)
    {
        // The new object starts at the root and keeps its local values when moved under owner.
        AddButton(new GameObject(name), onClick).transform.SetParent(owner.transform, false);
    }
}
