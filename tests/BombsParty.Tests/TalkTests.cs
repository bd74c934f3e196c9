/*
 * Plays talk scenes, the prologue, guide messages and the settings windows through their UI, and
 * checks what they show. A talk is either started by TalkFunc for a stage or opened by OpenTalk
 * from a list of lines. Tests then run frames, tap the window through its click handler, press
 * choice or popup buttons found by name, and read the UnityHost.Dump text. A window counts as
 * finished when it compares equal to null, which for a Unity object means it has been destroyed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TalkTests : GameTest
{
    static void Begin()
    {
        GameTest.Begin("talk");
    }

    // 画面のタップ (EventSystem が IPointerClickHandler に送るもの)
    static void Tap(Component target)
    {
        ((IPointerClickHandler)target).OnPointerClick(new PointerEventData());
    }

    static void Click(Component owner, string button)
    {
        // A child missing under that exact name makes Find return null, and the call throws.
        owner.transform.Find(button).GetComponent<Button>().onClick.Invoke();
    }

    // 会話ファイルの代わりに行を渡して会話ウィンドウを開く (TalkFunc.CheckStartTalk と同じ作り方)
    static TalkWindow OpenTalk(string name, List<string> lines)
    {
        var window = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Talk/TalkWindow")).GetComponent<TalkWindow>();
        // Passes the lines with the fixed arguments 1, true and null.
        window.InitTalkData(name, 1, lines, true, null);
        return window;
    }

    // 会話: クリア後の会話をタップで最後まで読む (通信のキャラクター、叫び、選択肢、ポップアップ、退場を通る)
    [Fact]
    public void ClearedTalkPlaysToItsEndByTaps()
    {
        Begin();
        bool ended = false;
        TalkWindow window = TalkFunc.CheckStartTalk(StageInfoFunc.GetStageFileInfo("stage1-1"), TalkFunc.TalkTiming.CLEARED, true, () => ended = true);
        var seen = new StringBuilder();
        // At most 60 one-second rounds; each round presses a shown choice, otherwise a popup,
        // otherwise taps the window, and the loop stops once the window is destroyed.
        for (int i = 0; i < 60 && window != null; i++) {
            UnityHost.Run(1f);
            // The dump is collected every round because each line is on screen only while it is
            // current.
            seen.Append(UnityHost.Dump());
            GameObject select = GameObject.Find("Select1"), popup = GameObject.Find("Popup");
            if (select != null) {
                select.GetComponent<Button>().onClick.Invoke();
            } else if (popup != null) {
                popup.GetComponent<Button>().onClick.Invoke();
            } else if (window != null) {
                Tap(window);
            }
        }

        Assert.True(ended);
        Assert.True(window == null);
        string text = seen.ToString();
        Assert.Contains("ActorCall <ActorModelCall", text);
        // The shout window shows the speaker's name and the line, with the line break dumped as a
        // backslash-n sequence.
        Assert.Matches("MsgWindowShout <MsgWindowShout[^>]*>\\n\\s*_nameText \"ジャック\"\\n\\s*_text \"返してほしけりゃ\\\\n追いかけてきな！\"", text);
        Assert.Contains("Popup <TalkPopup>", text);
        Assert.Contains("そうこなくっちゃ！", text);
        // This line is expected never to appear on the path taken by pressing Select1 and the
        // popups.
        Assert.DoesNotContain("リフレクターを確かめましょう", text);
        Assert.Contains("_text \"新しいリフレクターも\\n届いていますよ！\"", text);
    }

    // 初めての出撃: 戦闘前の会話 (プロローグから) が戦闘の開始を止めていて、スキップすると戦闘が始まる
    [Fact]
    public void SkipEndsTheTalkBeforeTheFirstBattleAndTheBattleStarts()
    {
        Begin();
        StageInfoFunc.SetCurrentStageInfo(StageInfoFunc.GetStageFileInfo("stage1-1"));
        SceneManager.LoadScene(SceneLoader.BATTLE_PAGE);
        // Looked up right after loading, so the test can check later whether the battle has
        // started.
        var field = UnityEngine.Object.FindObjectOfType<Field>();
        PrologueWindow prologue = null;
        Assert.True(UnityHost.RunUntil(() => (prologue = UnityEngine.Object.FindObjectOfType<PrologueWindow>()) != null));
        var seen = new StringBuilder();
        for (int i = 0; i < 60 && prologue != null; i++) {
            UnityHost.Run(1f);
            seen.Append(UnityHost.Dump());
            Tap(prologue);
        }
        Assert.Contains("\"女王のタルトが盗まれた。\"", seen.ToString());

        TalkWindow window = TalkWindow.GetInstance();
        Assert.NotNull(window);
        UnityHost.Run(3f);
        Assert.Contains("先輩、起きてください！", UnityHost.Dump());
        // The talk holds back the battle: Field has not started after three seconds.
        Assert.False(field.IsStarted());

        GameObject.Find("SkipButton").GetComponent<Button>().onClick.Invoke();
        // Skipping starts the battle and destroys the talk window.
        Assert.True(UnityHost.RunUntil(() => field.IsStarted()));
        Assert.True(window == null);
    }

    // 会話の知らない行: 登録のないキャラクターや命令は飛ばして残りの会話を続ける (警告のダイアログはデバッグビルドだけ: ここはリリース)
    [Fact]
    public void UnknownTalkCommandsAreSkippedAndTheTalkGoesOn()
    {
        Begin();
        var lines = new List<string> { "［登場：アンネ：左］", "［アンネ：おどる：喜び］", "こんにちは", "", "［ふしぎ：右］", "さようなら" };
        var window = OpenTalk("unknown", lines);
        UnityHost.Run(1f);
        Assert.Contains("_text \"こんにちは\"", UnityHost.Dump());
        // The expression command sets Actor0's sprite to operator_happy.
        Assert.Equal("operator_happy", GameObject.Find("Actor0").transform.Find("_image").GetComponent<Image>().sprite.name);

        Tap(window);
        UnityHost.Run(1f);
        Assert.Contains("_text \"さようなら\"", UnityHost.Dump());
        // The command for an unregistered name is skipped without a warning dialog.
        Assert.Null(UnityEngine.Object.FindObjectOfType<DialogWindow>());
        Tap(window);
        UnityHost.Run(2f);
        // A tap on the last line ends the talk.
        Assert.True(window == null);
    }

    // 登場の直後の会話行: 登場したキャラクターの名前で話す
    [Fact]
    public void AnActorWhoEntersSpeaksTheNextLine()
    {
        Begin();
        var lines = new List<string> { "［登場：アンネ：右］", "［アンネ］", "こんにちは", "", "［登場：サラ：左］", "よろしくね", "" };
        var window = OpenTalk("enter", lines);
        UnityHost.Run(1f);
        Tap(window);
        UnityHost.Run(1f);
        // After the second actor enters, the next line is spoken under that actor's name, with no
        // speaker line in between.
        Assert.Matches("_nameText \"サラ\"\\n\\s*_text \"よろしくね\"", UnityHost.Dump());
    }

    // 会話の最後が選択肢: 選んだ枝の会話を表示し、最後の一文はタップを待ってから終わる
    [Fact]
    public void AChoiceAtTheEndShowsTheChosenLinesAndWaitsForTheTap()
    {
        Begin();
        var lines = new List<string> { "［登場：アンネ：右］", "［アンネ］", "どうしますか？", "［選択肢］", "［選択：行く］", "行きましょう！", "［選択：待つ］", "待ちましょう。", "［／選択肢］" };
        var window = OpenTalk("select", lines);
        UnityHost.Run(1f);
        Tap(window);
        UnityHost.Run(1f);
        // Select1 picks the first option of the closing choice block.
        GameObject.Find("Select1").GetComponent<Button>().onClick.Invoke();
        UnityHost.Run(3f);
        Assert.Contains("_text \"行きましょう！\"", UnityHost.Dump());

        Tap(window);
        UnityHost.Run(3f);
        // The chosen line waits for one tap, and then the window is destroyed.
        Assert.True(window == null);
    }

    // 案内メッセージ: 空の文でも吹き出しを開いてタップ待ちになる
    [Fact]
    public void GuideMessageOpensWithAnEmptyText()
    {
        Begin();
        // Set before the main page loads, as in the server tests, so the page starts in its
        // post-tutorial state.
        MgrUserData.UpdateMaxStageId("stage1-3");
        SceneManager.LoadScene(SceneLoader.MAIN_PAGE);
        UnityHost.Run(0.3f);
        var guide = UnityEngine.Object.FindObjectOfType<GuideMessage>();
        guide.Open(new GuideMessageSetting { charName = "サラ", feeling = "通常", text = "" });
        UnityHost.Run(1f);
        MsgWindowBase msg = guide.GetComponentInChildren<MsgWindowBase>();
        Assert.Equal("", msg.transform.Find("_text").GetComponent<Text>().text);
        // The text stays empty, and the window still waits for a tap.
        Assert.True(msg.IsWaiting());
    }

    // ユーザー設定: 名前を表示し、エネルギーボタンを隠す設定を切り替えると保存される
    [Fact]
    public void ConfigureWindowShowsTheNameAndSavesTheEnergySetting()
    {
        Begin();
        MgrUserText.Set(UserTextKey.USER_NAME, "アリス");
        UnityHost.Create<SettingMenu>("SettingMenu").OnClickUserSetting();
        var window = UnityEngine.Object.FindObjectOfType<ConfigureWindow>();
        Assert.Equal("アリス", window.transform.Find("_nameField").GetComponent<InputField>().text);

        window.transform.Find("_toggleEnergy").GetComponent<Toggle>().isOn = true;
        // Setting isOn runs the toggle's handler, which stores SETTING_HIDE_ENERGY; the value
        // still reads true after MgrUserValue.Clear.
        Assert.True(MgrUserValue.GetBool(UserValueKey.SETTING_HIDE_ENERGY));
        MgrUserValue.Clear();
        Assert.True(MgrUserValue.GetBool(UserValueKey.SETTING_HIDE_ENERGY));
    }

    // ヘルプ: 設定メニューから開き、左右のボタンで6枚のページをめくる (端から反対の端へ回る)
    [Fact]
    public void HelpWindowTurnsItsSixPages()
    {
        Begin();
        UnityHost.Create<SettingMenu>("SettingMenu").OnClickHelp();
        var help = UnityEngine.Object.FindObjectOfType<HelpWindow>();
        Text label = help.transform.Find("_label").GetComponent<Text>();
        Image image = help.transform.Find("_image").GetComponent<Image>();
        Assert.Equal("1 / 6", label.text);
        Assert.Equal("tutorial1", image.sprite.name);

        Click(help, "ButtonRight");
        Assert.Equal("2 / 6", label.text);
        Assert.Equal("tutorial2", image.sprite.name);
        Click(help, "ButtonLeft");
        Click(help, "ButtonLeft");
        // Right goes 1 to 2, and two lefts go 2 to 1 to 6, wrapping from the first page to the
        // last.
        Assert.Equal("6 / 6", label.text);
        Assert.Equal("tutorial6", image.sprite.name);

        Click(help, "ButtonClose");
        UnityHost.Run(0.3f);
        Assert.True(help == null);
        // Closing destroys the window and leaves MainCanvas inactive.
        Assert.False(MainCanvas.IsActive);
    }

    // 案内メッセージ: コンテナを持っていればステージ選択ページで案内が文字送りされ (途中で表情が変わる)、ボタンでコンテナのページへ
    [Fact]
    public void GuideMessageTypesTheContainerGuideAndLeadsToTheContainerPage()
    {
        Begin();
        MgrUserData.UpdateMaxStageId("stage1-3");
        // Holding a box is what makes the container guide appear on the main page.
        MgrTreasureBox.AddRandomTreasureBox(true);
        SceneManager.LoadScene(SceneLoader.MAIN_PAGE);
        UnityHost.Run(0.3f);
        var guide = UnityEngine.Object.FindObjectOfType<GuideMessage>();
        Text text = guide.GetComponentInChildren<MsgWindowBase>().transform.Find("_text").GetComponent<Text>();
        Assert.StartsWith("開錠", text.text);
        // After 0.3 s only the start of the guide has been typed out.
        Assert.DoesNotContain("確認しに行きましょう！", text.text);

        UnityHost.Run(3f);
        Assert.Contains("確認しに行きましょう！", text.text);
        // After 3 more seconds the whole text is there, and no (@ markup is left visible.
        Assert.DoesNotContain("(@", text.text);
        Assert.Equal("operator_happy", guide.transform.Find("_actor/_image").GetComponent<Image>().sprite.name);

        Click(guide, "_button");
        UnityHost.Run(1f);
        // The guide's button selects the GACHA page.
        Assert.True(PageSelecter.GetInstance().IsSelected(PageSelecter.PageIndex.GACHA));
    }
}
