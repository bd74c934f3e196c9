/*
 * Runs whole battles in the Battle2D scene through UnityHost and checks the scores, blocks and
 * saved records they leave. Each test calls Begin for a fresh data folder and a fixed random seed,
 * then StartBattle to load a stage and reach the first aim. Most tests then replace the board's
 * energies, shoot by dragging the trigger gesture and wait for the turn or the battle to end. The
 * order matters: SetEnergies must come after StartBattle, because the turn's own energy placement
 * would otherwise be mixed into the board. It must also come before Shoot so that the shot
 * collects exactly the listed energies.
 */
using System;
using System.IO;
using BombsParty.SaveData;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Inherits GameTest, so every test runs with ApiRequestBase pointed at its own GameServerStandIn
/// until Dispose.
/// </summary>
public class BattleTests : GameTest
{
    static void Begin()
    {
        GameTest.Begin("battle");
        // The seed is set after GameTest.Begin has reset the host, so any random choice made
        // during the battle repeats from run to run.
        UnityEngine.Random.InitState(1);
    }

    // ステージを現在のステージにして Battle2D を読み込み、最初の発射ができるまで進める
    static Field StartBattle(string stageId)
    {
        // The current stage is set before LoadScene, so the scene loaded next has a stage to
        // build.
        StageInfoFunc.SetCurrentStageInfo(StageInfoFunc.GetStageFileInfo(stageId));
        SceneManager.LoadScene(SceneLoader.BATTLE_PAGE);
        // The wait lambdas below dereference field, so a missing Field shows up as an exception
        // inside RunUntil rather than as a failed assert.
        var field = UnityEngine.Object.FindObjectOfType<Field>();
        // 出撃前の会話 (操作ガイドのあるもの) は飛ばす
        if (UnityHost.RunUntil(() => TalkWindow.GetInstance() != null, 1)) {
            GameObject.Find("SkipButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        }
        // Started but not playing is the state in which the field waits for a shot.
        Assert.True(UnityHost.RunUntil(() => field.IsStarted() && !field.IsPlaying()));
        return field;
    }

    // 盤面のエネルギーを入れ替える (ターン開始時に不規則に置かれた分は消す)
    static void SetEnergies(Field field, params (int x, int y, int energy)[] energies)
    {
        // Every existing energy block is zeroed first, so only the listed energies remain. Called
        // with no arguments, it empties the board, and the following shot collects no combo.
        foreach (var block in field.fieldObjects.GetFieldBlockList<EnergyBlock>()) {
            field.SetFieldEnergy(block.fieldPoint, 0);
        }
        foreach (var e in energies) {
            field.SetFieldEnergy(new FieldPoint(e.x, e.y), e.energy);
        }
    }

    // 発射ボタンを下へ引いて離す
    static void Shoot(Field field)
    {
        int bombs = field.restBombs;
        // A 200-pixel pull downward is enough to fire. The assert after it proves the drag counted
        // as a shot, because exactly one bomb was spent.
        field.ballTrigger.GetComponent<TransformGesture>().Drag(new Vector2(0, -200));
        Assert.Equal(bombs - 1, field.restBombs);
    }

    static void WaitTurnEnd(Field field)
    {
        // Returns once the field is back to aiming or the battle has finished, within 60 seconds.
        // The finished case covers a shot that ends the battle, after which the field may never
        // return to aiming.
        Assert.True(UnityHost.RunUntil(() => !field.IsPlaying() || field.IsFinished(), 60));
    }

    static EnemyBlock Enemy(Field field, int x, int y)
    {
        return field.fieldObjects.GetFieldBlock<EnemyBlock>(x, y);
    }

    // フィールドのマスにカードをドラッグする (指の位置はブロックの少し下)
    static void DragCard(Field field, Card card, int x, int y)
    {
        // Both points are taken in screen pixels because the gesture works in screen space.
        Vector2 target = Camera.main.WorldToScreenPoint(field.setting.GetGridPosition(x, y));
        Vector2 from = Camera.main.WorldToScreenPoint(card.transform.position);
        // Ending the drag at target minus DRAG_ICON_DIFF puts the dragged icon, rather than the
        // finger, over grid point (x, y).
        card.GetComponent<TransformGesture>().Drag(from, target - CardBlock.DRAG_ICON_DIFF);
    }

    // 1回の爆発で敵を全滅させて勝つ: スコアは BattleScore の規則どおり、クリアが記録され、リザルト画面へ
    [Fact]
    public void StageWonByOneExplosionRecordsTheClearAndTheScore()
    {
        Begin();
        var field = StartBattle("stage1-2");
        // 上に撃つと壁 (2,3) で左へ、外周を回って (4,6) の敵に当たり爆発する。道に 5 のエネルギーを 6 個
        SetEnergies(field, (2, 1, 5), (2, 2, 5), (1, 2, 5), (0, 2, 5), (0, 1, 5), (0, 0, 5));
        Shoot(field);

        var fileInfo = StageInfoFunc.GetStageFileInfo("stage1-2");
        // Waits for the result scene to be current with no load in progress. By then the clear has
        // been saved for the checks below.
        Assert.True(UnityHost.RunUntil(() => UnityHost.currentScene == SceneLoader.BATTLE_RESULT && !SceneLoader.isLoading, 60));

        BattleScore score = field.battleScore;
        Assert.Equal(30, score.maxComboNum);           // エネルギー 5 x 6
        Assert.Equal(3 * 30, score.defeatDurability);  // デュース 3 体 (耐久 30)
        Assert.Equal(3 * 30, score.damageValue);       // 30 コンボ x (100 + 1)% = 30 ダメージ
        Assert.Equal(3, score.restBombs);              // 残り 3 発はボーナスボムになる
        // Worked total: 90×20 + 30×200 + 90×10 + 3×2000 = 1800 + 6000 + 900 + 6000 = 14700, plus
        // the object and bonus scores, which are read back from score because this test does not
        // fix them.
        Assert.Equal(90 * 20 + 30 * 200 + 90 * 10 + 3 * 2000 + score.objectScore + score.bonusScore, score.totalScore);
        Assert.Equal(1, MgrStageData.GetClearCount(fileInfo));
        Assert.Equal(score.totalScore, MgrStageData.GetHighScore(fileInfo));
        // The remaining bombs are also stored in the saved TempBattleResult, which LoadData reads
        // back.
        Assert.Equal(3, BombsParty.TempData.TempDataFunc.LoadData<BombsParty.TempData.TempBattleResult>().restBombs);
    }

    // チュートリアルのエネルギー床 (1-1): 戦闘が始まると床ごとにその数のエネルギーが置かれ、最初の一発で勝てる
    [Fact]
    public void TutorialEnergyFloorsLetTheFirstShotWinTheFirstStage()
    {
        Begin();
        StageInfoFunc.SetCurrentStageInfo(StageInfoFunc.GetStageFileInfo("stage1-1"));
        SceneManager.LoadScene(SceneLoader.BATTLE_PAGE);
        var field = UnityEngine.Object.FindObjectOfType<Field>();
        // Unlike StartBattle, this wait has no 1-second limit, because stage 1-1 must show its
        // talk window before the skip is pressed.
        Assert.True(UnityHost.RunUntil(() => TalkWindow.GetInstance() != null));
        GameObject.Find("SkipButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.True(UnityHost.RunUntil(() => field.IsStarted() && !field.IsPlaying()));
        // Column x = 2, rows 1 to 6, each holds 5 energy. These come only from the tutorial
        // floors, since SetEnergies is never called.
        for (int y = 1; y <= 6; y++) {
            Assert.Equal(5, field.fieldObjects.GetFieldBlock<EnergyBlock>(2, y).energy);
        }
        // The shot uses the floors' energies as placed.
        Shoot(field);
        Assert.True(UnityHost.RunUntil(() => field.IsFinished(), 60));
        Assert.Equal(BattleResult.WIN, field.GetBattleResult());
    }

    // 爆弾がなくなると負け: あきらめると失敗が記録され、ミッション失敗の画面が出る
    [Fact]
    public void StageLostWhenTheBombsRunOut()
    {
        Begin();
        var field = StartBattle("stage1-2");
        var fileInfo = StageInfoFunc.GetStageFileInfo("stage1-2");
        // Each shot is fired on an empty board and its turn waited out while more than one bomb
        // remains. The last shot is kept out of the loop because after it a dialog appears instead
        // of the aim returning, so WaitTurnEnd would not apply.
        while (field.restBombs > 1) {
            SetEnergies(field);
            Shoot(field);
            WaitTurnEnd(field);
        }
        SetEnergies(field);
        Shoot(field);

        // 最後の一発の後、補充か諦めるかを聞かれる
        DialogWindow window = null;
        // The assignment inside the lambda keeps the window found on the frame the wait ends.
        Assert.True(UnityHost.RunUntil(() => (window = UnityEngine.Object.FindObjectOfType<DialogWindow>()) != null, 60));
        Assert.Equal(BattleResult.LOSE, field.GetBattleResult());
        // All 3 enemies remain, as expected from shots that collected no energy.
        Assert.Equal(3, field.CalcEnemyNum());
        Assert.Equal("残りのアリスボス使用回数が０になりました。", window.text);
        // The host runs 0.5 s before the button is pressed and 2 s after it, so the give-up can
        // play through before the checks.
        UnityHost.Run(0.5f);
        window.GetButtonForTutorial(0).OnButtonClick();   // 諦める
        UnityHost.Run(2f);

        Assert.True(field.IsFinished());
        Assert.Contains("MISSION FAILED", UnityHost.Dump());
        Assert.Equal(0, MgrStageData.GetClearCount(fileInfo));
        Assert.Equal(1, MgrStageData.Get(fileInfo.stageId).failedCount);
    }

    // コンボ: 拾ったエネルギーがコンボ数になり、当たった敵にコンボ x (100 + ダメージ率)% のダメージ。範囲 0 なら他の敵は無傷
    [Fact]
    public void CollectedEnergyChainsIntoComboDamage()
    {
        Begin();
        var field = StartBattle("stage1-2");
        // (1,2) は壁 (2,3) で左へ跳ね返った後に通る
        SetEnergies(field, (2, 1, 1), (2, 2, 2), (1, 2, 3));
        Shoot(field);
        // The combo text reaches 6 = 1 + 2 + 3, the sum of the three placed energies.
        Assert.True(UnityHost.RunUntil(() => field.comboInfo.comboText.text == "6"));
        WaitTurnEnd(field);

        Assert.Equal(6, field.battleScore.maxComboNum);
        Assert.Equal(6, field.battleScore.damageValue);
        // A 6 combo deals 6 damage, so the hit enemy drops from 30 to 24 durability.
        Assert.Equal(24, Enemy(field, 4, 6).durability);
        Assert.Equal(30, Enemy(field, 0, 6).durability);
        Assert.Equal(30, Enemy(field, 2, 5).durability);
        // 6×200 + 6×10 = 1260. Compared with the first test's formula, there is no defeat term
        // because nothing was defeated, and no bomb term.
        Assert.Equal(6 * 200 + 6 * 10, field.battleScore.totalScore);
    }

    // デッキのリフレクターを置くと、ボールはそこで跳ね返る (当たるとダメージ率が上がる)
    [Fact]
    public void ReflectorFromTheDeckRedirectsTheBall()
    {
        Begin();
        // One copy of reflector 2 is added before the battle, so it becomes the first card in
        // cardArray.
        MgrReflector.AddReflector(MasterData.GetMReflector(2), 1);
        var field = StartBattle("stage1-2");
        Card card = field.cardArray[0];
        Assert.NotNull(card);
        DragCard(field, card, 2, 2);
        CardBlock reflector = field.fieldObjects.GetFieldBlock<CardBlock>(2, 2);
        Assert.NotNull(reflector);
        // After one drop, the card reports itself fully placed.
        Assert.True(card.isAllPlaced());

        // (1,1) はリフレクターで左に曲がったときだけ通る。リフレクター 2 は耐久 3、与ダメージ +30%
        SetEnergies(field, (1, 1, 2));
        Shoot(field);
        // The wait ends when the damage text reads +31%, which includes the reflector's +30%, so
        // the ball has reached the reflector.
        Assert.True(UnityHost.RunUntil(() => field.comboInfo.damageText.text == "+31%"));
        WaitTurnEnd(field);

        // The combo is 2 because the only energy lies at (1,1), which the ball passes only after
        // the turn.
        Assert.Equal(2, field.battleScore.maxComboNum);
        // The reflector's durability went from 3 to 2 after one hit, and the reflector still
        // stands.
        Assert.Equal("2", reflector.GetComponentInChildren<TextMesh>().text);
        Assert.False(reflector.IsBroken());
    }

    // 障害物 (stage1-2): ボールが当たると耐久が減り、0 で壊れてスコア、マスは通れるようになる
    [Fact]
    public void ObstacleHitByTheBallBreaksForItsScore()
    {
        Begin();
        var field = StartBattle("stage1-2");
        // The obstacle is fetched before the shot so that its destruction can be checked on this
        // reference afterwards.
        var obstacle = field.fieldObjects.GetGimmickBlock<BattleGimmick.Obstacle>(1, 3);
        Assert.False(field.IsTransparent(new FieldPoint(1, 3), Direction.TOP));

        // ボールを (1,1) に置き直して上へ: (1,2) の次の (1,3) が障害物
        field.ball.fieldPoint = new FieldPoint(1, 1);
        field.guideDir = Direction.TOP;
        field.RewriteGuideLines(true);
        SetEnergies(field);
        Shoot(field);
        WaitTurnEnd(field);

        // Unity's overloaded == is true for a destroyed object, whereas Assert.Null would check
        // only the plain reference.
        Assert.True(obstacle == null);
        Assert.Null(field.fieldObjects.GetGimmickBlock<BattleGimmick.Obstacle>(1, 3));
        Assert.True(field.IsTransparent(new FieldPoint(1, 3), Direction.TOP));
        // Breaking this single obstacle is worth 100 object score.
        Assert.Equal(100, field.battleScore.objectScore);
    }

    // 禁止床 (stage1-3): リフレクターは置けず、カードは手元に残る。普通の床には置ける
    [Fact]
    public void ReflectorCannotBePlacedOnAForbiddenFloor()
    {
        Begin();
        MgrReflector.AddReflector(MasterData.GetMReflector(2), 1);
        var field = StartBattle("stage1-3");
        Card card = field.cardArray[0];
        Assert.NotNull(field.fieldObjects.GetGimmickBlock<BattleGimmick.ForbiddenFloor>(2, 3));

        DragCard(field, card, 2, 3);
        // The refused drop gets 0.2 s to settle before the checks.
        UnityHost.Run(0.2f);
        Assert.Null(field.fieldObjects.GetFieldBlock<CardBlock>(2, 3));
        Assert.False(card.isAllPlaced());

        // The same card can be dragged again because the first drop did not place it.
        DragCard(field, card, 2, 2);
        Assert.NotNull(field.fieldObjects.GetFieldBlock<CardBlock>(2, 2));
        Assert.True(card.isAllPlaced());
    }

    // 地雷 (stage2-1): ボールが上を通ると撤去され、残りの数が出る。全部撤去すると敵が残っていても勝ち
    [Fact]
    public void RemovingAllMinesWinsAMineStage()
    {
        Begin();
        var field = StartBattle("stage2-1");
        Assert.Equal(2, field.CalcMineNum());

        // Shoots straight up from x = 1 and then x = 3, one mine per column. Only the first shot
        // waits for its turn, because the second ends the battle and the wait below watches the
        // saved clear count instead.
        foreach (int x in new[] { 1, 3 }) {
            field.ball.fieldPoint = new FieldPoint(x, 1);
            field.guideDir = Direction.TOP;
            field.RewriteGuideLines(true);
            SetEnergies(field);
            Shoot(field);
            if (x == 1) {
                WaitTurnEnd(field);
                Assert.Equal(1, field.CalcMineNum());
                Assert.Contains("_number \"1\"", UnityHost.Dump());
            }
        }

        var fileInfo = StageInfoFunc.GetStageFileInfo("stage2-1");
        // The clear count is polled because the win is saved some time after the shot.
        Assert.True(UnityHost.RunUntil(() => MgrStageData.GetClearCount(fileInfo) == 1, 60));
        Assert.Equal(0, field.CalcMineNum());
        // One enemy still stands, yet the result is WIN, because the mines decide this stage.
        Assert.Equal(1, field.CalcEnemyNum());
        Assert.Equal(BattleResult.WIN, field.GetBattleResult());
    }

    // バトル中のアイテム: ITEM で扉を入れ替え、エネルギーのアイテムをマスへドラッグして「はい」。エネルギー 5 が置かれ、アイテムが一つ減る
    [Fact]
    public void BattleItemPutsEnergyOnTheChosenPoint()
    {
        Begin();
        var mItem = MgrPersonalItem.GetMItem(MgrPersonalItem.PersonalItemId.BATTLE_ADD_ENERGY);
        MgrPersonalItem.AddItem(mItem, 2, ItemChangeHistory.Reason.BOUGHT_SHOP_ITEM);
        var field = StartBattle("stage1-2");
        // Emptying the board makes the 5 energy checked at (3,2) come only from the item.
        SetEnergies(field);

        field.itemButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        // The drag starts only after the ITEM button's animation has stopped.
        Assert.True(UnityHost.RunUntil(() => !field.itemButton.isAnimating));
        // The item is picked by its master data, because other BattleItem objects may exist.
        BattleItem item = Array.Find(UnityEngine.Object.FindObjectsOfType<BattleItem>(), i => i.mItem == mItem);

        // Uses the same DRAG_ICON_DIFF offset as DragCard, so the item lands on (3,2).
        Vector2 screen = (Vector2)Camera.main.WorldToScreenPoint(field.setting.GetGridPosition(3, 2)) - CardBlock.DRAG_ICON_DIFF;
        // The drag handlers are called directly with one event already at the target, so begin,
        // move and end all happen at that point.
        var ev = new UnityEngine.EventSystems.PointerEventData { position = screen };
        item.OnBeginDrag(ev);
        item.OnDrag(ev);
        item.OnEndDrag(ev);
        DialogWindow window = null;
        Assert.True(UnityHost.RunUntil(() => (window = UnityEngine.Object.FindObjectOfType<DialogWindow>()) != null));
        UnityHost.Run(0.5f);
        window.GetButtonForTutorial(1).OnButtonClick();   // はい
        UnityHost.Run(1f);

        Assert.Equal(5, field.fieldObjects.GetFieldBlock<EnergyBlock>(3, 2).energy);
        // Two items were added and one was used, so 1 remains.
        Assert.Equal(1, MgrPersonalItem.GetItemNum(mItem));
    }

    // 二つの爆発が続けて同じ敵に当たり、合わせて耐久を削り切る: 撃破は一度だけ数えられる
    [Fact]
    public void TwoBlastsThatTogetherDefeatAnEnemyCountTheDefeatOnce()
    {
        Begin();
        var field = StartBattle("stage1-2");
        var enemy = Enemy(field, 4, 6);
        // Two 20-point blasts hit a 30-durability enemy: the first leaves 10 and the second
        // finishes it. damageValue counts both blasts in full (40), but defeatDurability counts
        // the enemy's 30 once.
        field.FieldDamage(new FieldPoint(4, 6), 0, 20, false, FieldDamageEffect.Create(Ball.ExplodeType.EXPLODE3));
        field.FieldDamage(new FieldPoint(4, 6), 0, 20, false, FieldDamageEffect.Create(Ball.ExplodeType.EXPLODE3));
        UnityHost.Run(3f);

        Assert.True(enemy == null);
        Assert.Equal(30, field.battleScore.defeatDurability);
        Assert.Equal(40, field.battleScore.damageValue);
    }

    // フィールドアイテム (パワーエナジー) がボールなしで壊されても (バリア床のように)、壊れる処理は最後まで進む
    [Fact]
    public void FieldItemBrokenWithoutTheBallIsRemoved()
    {
        Begin();
        var field = StartBattle("stage1-2");
        ((StageEditInfo)field.setting.GetStageInfo()).items = new[] { new ItemData { itemId = 2, weight = 1 } };
        SetEnergies(field);
        field.CreateRandomFieldItem(new FieldPoint(1, 1));
        var item = field.fieldObjects.GetFieldBlock<FieldItemBlock>(1, 1);
        Assert.Equal(2, item.GetMFieldItem().fieldItemId);

        item.ForceDestroy();
        UnityHost.Run(1f);
        // Unity's == null confirms that the game object itself was destroyed, not just taken off
        // the grid.
        Assert.True(item == null);
        Assert.Null(field.fieldObjects.GetFieldBlock<FieldItemBlock>(1, 1));
    }

    // 発射ボタン: 一発撃った次のターンも、引いたところで爆弾がチャージの構えになる
    [Fact]
    public void NextShotAfterAShotChargesTheBombAgain()
    {
        Begin();
        var field = StartBattle("stage1-2");
        SetEnergies(field);
        Shoot(field);
        WaitTurnEnd(field);
        // An extra 1.1 s runs after the turn before the trigger is touched.
        UnityHost.Run(1.1f);

        // Passing true also finds the Charge particle system while it is inactive.
        var charge = Array.Find(field.ball.GetComponentsInChildren<ParticleSystem>(true), p => p.name == "Charge");
        Assert.False(charge.IsAlive());
        var gesture = field.ballTrigger.GetComponent<TransformGesture>();
        Vector2 from = Camera.main.WorldToScreenPoint(gesture.transform.position);
        // Begin pulls 200 pixels below the trigger, as Shoot does. The charge runs between Begin
        // and End, and End stops it.
        gesture.Begin(from + new Vector2(0, -200));
        Assert.True(charge.IsAlive());
        gesture.End();
        Assert.False(charge.IsAlive());
    }

    // エネルギーボタン: 切ると 1 のエネルギーの表示が消え、もう一度押すと出る
    [Fact]
    public void EnergyButtonHidesAndShowsOneEnergy()
    {
        Begin();
        var field = StartBattle("stage1-2");
        SetEnergies(field, (1, 1, 1), (3, 1, 2));
        // Energy1 and Energy2 are the children that show an amount of 1 and 2, so the button's
        // effect on each can be checked.
        var one = field.fieldObjects.GetFieldBlock<EnergyBlock>(1, 1).transform.Find("Energy1").gameObject;
        var two = field.fieldObjects.GetFieldBlock<EnergyBlock>(3, 1).transform.Find("Energy2").gameObject;
        var button = field.energyButton.GetComponent<UnityEngine.UI.Button>();
        Assert.True(field.energyButton.isButtonOn && one.activeSelf);

        button.onClick.Invoke();
        Assert.False(field.energyButton.isButtonOn);
        Assert.False(one.activeSelf);
        // Only the display for 1 is hidden, and the display for 2 is untouched.
        Assert.True(two.activeSelf);

        button.onClick.Invoke();
        Assert.True(one.activeSelf);
    }
}
