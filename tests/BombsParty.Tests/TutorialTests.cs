/*
 * Plays the post-stage-1-1 menu tutorial through its UI inside xUnit, with UnityHost advancing
 * time by seconds or until a condition holds. Each test seeds save data, loads the main page and
 * skips the first talk. It then alternates ToGuide, which clicks the talk window until its canvas
 * hides, with Press, which asserts a guide finger image is showing and then invokes a button.
 * Calls must follow the tutorial's own order, because each guide only appears after the previous
 * step.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : GameTest
{
    // 会話をタップで進め、操作ガイドが指を出して操作を待つところまで (会話の画面は隠れる)
    static void ToGuide()
    {
        // Half a second passes first so the talk window exists, since the loop below uses
        // GetInstance without a null check.
        UnityHost.Run(0.5f);
        Assert.True(UnityHost.RunUntil(() => {
            TalkWindow window = TalkWindow.GetInstance();
            // A hidden _canvas means the talk has handed over to the guide; until then, each poll
            // sends one click to advance the talk.
            if (!window.transform.Find("_canvas").gameObject.activeSelf) {
                return true;
            }
            window.OnPointerClick(new PointerEventData());
            return false;
        }));
    }

    // ガイドの指が出ているボタンを押す
    static void Press(Component target)
    {
        UnityHost.Run(0.5f);
        // The press fails unless a SingleTap or SwipeUp finger image is present. The button's
        // onClick is invoked directly, without a hit test, and half a second follows so the next
        // window or page can open.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Image>(), i => i.name.StartsWith("SingleTap") || i.name.StartsWith("SwipeUp"));
        target.GetComponent<Button>().onClick.Invoke();
        UnityHost.Run(0.5f);
    }

    static T Window<T>() where T : Component
    {
        // Returns null once no such object exists, which lets the GachaOpenWindow loop below
        // detect when that window has closed.
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    // 1-1 を勝った次の起動: 次のステージの会話の後、コンテナの会話で格納庫・開錠・開封、リフレクターの会話で編成・強化・ステージ選択・出撃
    [Fact]
    public void MenuTutorialsLeadFromTheFirstContainerToTheSortieOfTheNextStage()
    {
        GameTest.Begin("tutorial");
        // Records stage1-1 as cleared with rank A, so the main page starts the menu tutorials that
        // follow that clear.
        StageInfoFunc.ClearStageBattle(StageInfoFunc.GetStageFileInfo("stage1-1"), 1, new BattleScore(), ScoreRank.A);
        SceneManager.LoadScene(SceneLoader.MAIN_PAGE);
        Assert.True(UnityHost.RunUntil(() => TalkWindow.GetInstance() != null));
        GameObject.Find("SkipButton").GetComponent<Button>().onClick.Invoke();
        var selecter = PageSelecter.GetInstance();

        ToGuide();
        Press(selecter.GetMenuTransform(PageSelecter.PageIndex.GACHA));
        var boxPage = (TreasureBoxPage)selecter.GetMainPage(PageSelecter.PageIndex.GACHA);
        ToGuide();
        Press(boxPage.panelList[0]);
        Press(Window<ContainerWindow>().GetButtonForTutorial(1));
        ToGuide();
        Press(boxPage.panelList[0]);
        // Each click advances the opening, and 2.5 seconds lets it play out; the loop ends when
        // the window is destroyed.
        while (Window<GachaOpenWindow>() != null) {
            Window<GachaOpenWindow>().OnPointerClick(new PointerEventData());
            UnityHost.Run(2.5f);
        }
        Assert.True(boxPage.panelList[0].IsEmpty());

        ToGuide();
        Press(selecter.GetMenuTransform(PageSelecter.PageIndex.REFLECTOR));
        var deckPage = (DeckOrganizePage)selecter.GetMainPage(PageSelecter.PageIndex.REFLECTOR);
        ToGuide();
        // Picks the panel whose reflector has deckPosIndex 0; the drag below is expected to move
        // it to 1.
        DeckReflectorPanel outOfDeck = deckPage.panelList.First(p => p.pReflector != null && p.pReflector.deckPosIndex == 0);
        Press(outOfDeck);
        Press(Window<ReflectorParams>().btnDeckChange);
        DeckChangeWindow change = Window<DeckChangeWindow>();
        var drag = new PointerEventData();
        change.panels[0].OnBeginDrag(drag);
        // The drop point is the second panel's position in screen space, moved 100 pixels down.
        drag.position = Camera.main.WorldToScreenPoint(change.panels[1].transform.position) + new Vector3(0, -100, 0);
        change.panels[0].OnDrag(drag);
        change.panels[0].OnEndDrag(drag);
        Press(change.btnDecide);
        Assert.Equal(1, outOfDeck.pReflector.deckPosIndex);

        ToGuide();
        DeckReflectorPanel upgrade = deckPage.panelList.First(p => p.pReflector != null && p.pReflector.IsEnableUpgrade);
        Press(upgrade);
        Press(Window<ReflectorParams>().btnUpgrade);
        Press(Window<UpgradeConfirm>().btnUpgrade);
        // Confirms the dialog through its tutorial button without Press, so no guide finger is
        // required here.
        Window<DialogWindow>().GetButtonForTutorial(0).OnButtonClick();
        Assert.Equal(2, upgrade.pReflector.level);

        ToGuide();
        Press(selecter.GetMenuTransform(PageSelecter.PageIndex.STAGE_SELECT));
        var stagePage = (StageSelect)selecter.GetMainPage(PageSelecter.PageIndex.STAGE_SELECT);
        ToGuide();
        stagePage.OnTapPanel(stagePage.GetLatestPanel());
        // The null-conditional is needed because the talk window disappears partway through this
        // loop.
        Assert.True(UnityHost.RunUntil(() => {
            TalkWindow.GetInstance()?.OnPointerClick(new PointerEventData());
            return TalkWindow.GetInstance() == null;
        }));
        // The close button of the stage confirm window must be disabled at this step, leaving
        // start as the only way on.
        Assert.False(stagePage.confirmWindow.buttonClose.enabled);
        Press(stagePage.confirmWindow.buttonStart);
        Assert.True(UnityHost.RunUntil(() => UnityHost.currentScene == SceneLoader.BATTLE_PAGE));
        Assert.Equal("stage1-2", StageInfoFunc.GetCurrentStageInfo().stageId);
    }

    // 最初のコンテナのリフレクターが全部デッキに入り、強化もできないとき: 編成と強化のガイドは飛ばし、ステージ選択へのボタンは押せる
    [Fact]
    public void DeckTutorialWithNothingToOrganizeOrUpgradeLeadsOnToStageSelect()
    {
        GameTest.Begin("tutorial-deck");
        StageInfoFunc.ClearStageBattle(StageInfoFunc.GetStageFileInfo("stage1-1"), 1, new BattleScore(), ScoreRank.A);
        // Marks the container talk as read, so the tutorial starts at the reflector guide, and
        // adds one reflector built from the first master entry.
        MgrUserValue.Set(UserValueKeyHelper.WithId(UserValueKey.TUTORIAL_TALK_READED, (int)TutorialLock.MENU_CONTAINER), 1L);
        MgrReflector.AddReflector(MasterData.GetMReflectorList()[0], 1);
        SceneManager.LoadScene(SceneLoader.MAIN_PAGE);
        Assert.True(UnityHost.RunUntil(() => TalkWindow.GetInstance() != null));
        GameObject.Find("SkipButton").GetComponent<Button>().onClick.Invoke();
        var selecter = PageSelecter.GetInstance();

        ToGuide();
        Press(selecter.GetMenuTransform(PageSelecter.PageIndex.REFLECTOR));
        ToGuide();
        Assert.True(selecter.GetMenuTransform(PageSelecter.PageIndex.STAGE_SELECT).GetComponent<Button>().enabled);
        Press(selecter.GetMenuTransform(PageSelecter.PageIndex.STAGE_SELECT));
        // Press waits only half a second, so this polls until the page switch has completed.
        Assert.True(UnityHost.RunUntil(() => selecter.IsSelected(PageSelecter.PageIndex.STAGE_SELECT)));
    }
}
