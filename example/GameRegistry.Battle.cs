/*
 * Registers the battle scene, the stage-preview field scene and the objects the battle loads by
 * prefab path, each built in code as a bare GameObject hierarchy. RegisterBattle only hands
 * builders to UnityHost. BuildBattleScene and BuildFieldImageScene run later, when their scene is
 * requested. They take what UnityHost.Create returns and rewire it: they move named children,
 * replace references, and attach gestures and buttons. CreateParticle's flag splits the effect
 * prefabs into those that get AutoDestroyParticle and those the caller must remove. SetField,
 * ReplaceChildWith and AddButton come from GameRegistry.Common.
 */
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;

// 戦闘画面 (Battle2D: Field と盤面の UI)、ステージ確認のフィールド画像 (FieldImage)、戦闘で読み込むプレハブ
public static partial class GameRegistry
{
    static void RegisterBattle()
    {
        // Passing the builders as method groups runs nothing now; each scene is built only when
        // UnityHost calls its delegate.
        UnityHost.RegisterScene(SceneLoader.BATTLE_PAGE, BuildBattleScene);
        UnityHost.RegisterScene("FieldImage", BuildFieldImageScene);

        // BattlePrefab / BattlePrefabCache
        UnityHost.RegisterPrefab(BattlePrefab.BALL.path, () => UnityHost.Create<Ball>("Ball").gameObject);
        UnityHost.RegisterPrefab(BattlePrefab.ALICE_BOMB.path, BuildAliceBomb);
        UnityHost.RegisterPrefab(BattlePrefab.SPARK.path, () => CreateParticle("Spark", true));
        UnityHost.RegisterPrefab(BattlePrefab.ADD_ENERGY_EFFECT.path, () => new GameObject("AddEnergyEffect"));
        UnityHost.RegisterPrefab(BattlePrefab.ADD_RANGE_EFFECT.path, () => new GameObject("AddRangeEffect"));
        // The card carries four TouchScript gestures on its own object: long press, press, release
        // and transform.
        UnityHost.RegisterPrefab(BattlePrefab.CARD_GATE.path, () => {
            var card = UnityHost.Create<Card>("CardGate");
            card.gameObject.AddComponent<LongPressGesture>();
            card.gameObject.AddComponent<PressGesture>();
            card.gameObject.AddComponent<ReleaseGesture>();
            card.gameObject.AddComponent<TransformGesture>();
            return card.gameObject;
        });
        UnityHost.RegisterPrefab(BattlePrefab.CARD_BLOCK.path, () => {
            var block = UnityHost.Create<CardBlock>("CardBlock");
            // The array is written by field name through reflection, and all four slots start as
            // null.
            SetField(block, "_boxTextures", new Texture2D[4]);   // レア度 N, R, SR, WR の箱
            return block.gameObject;
        });
        UnityHost.RegisterPrefab(BattlePrefab.ITEM_GATE.path, () => UnityHost.Create<BattleItem>("ItemGate").gameObject);
        UnityHost.RegisterPrefab(BattlePrefab.MARKER.path, () => new GameObject("Marker"));
        UnityHost.RegisterPrefab(BattlePrefab.ENEMY_BLOCK.path, () => UnityHost.Create<EnemyBlock>("EnemyBlock").gameObject);
        UnityHost.RegisterPrefab(BattlePrefab.GIMMICK_BLOCK.path, () => UnityHost.Create<GimmickBlock>("GimmickBlock").gameObject);
        UnityHost.RegisterPrefab(BattlePrefab.INVALID_BLOCK.path, () => UnityHost.Create<InvalidBlock>("InvalidBlock").gameObject);
        UnityHost.RegisterPrefab(BattlePrefab.ENERGY_BLOCK.path, () => {
            var block = UnityHost.Create<EnergyBlock>("EnergyBlock");
            // The loop starts at 1, so the children are named Energy1 up to Energy plus
            // MAX_ENERGY. With a MAX_ENERGY of 3 they would be Energy1, Energy2 and Energy3.
            for (int i = 1; i <= EnergyBlock.MAX_ENERGY; i++) {
                new GameObject("Energy" + i).transform.SetParent(block.transform, false);
            }
            return block.gameObject;
        });
        UnityHost.RegisterPrefab(BattlePrefab.ITEM_BLOCK.path, () => UnityHost.Create<FieldItemBlock>("ItemBlock").gameObject);
        UnityHost.RegisterPrefab(BattlePrefab.NORMAL_FLOOR_FLAT.path, () => new GameObject("NormalFloorFlat"));
        UnityHost.RegisterPrefab(BattlePrefab.BROKEN_WALL_FLOOR.path, () => new GameObject("BrokenWallFloor"));
        UnityHost.RegisterPrefab(BattlePrefab.COLD_LAVA_FLOOR.path, () => new GameObject("ColdLavaFloor"));
        UnityHost.RegisterPrefab(BattlePrefab.MISSION_START.path, () => UnityHost.Create<MissionStart>("MissionStart").gameObject);
        UnityHost.RegisterPrefab(BattlePrefab.MISSION_FAILED.path, () => {
            var panel = UnityHost.Create<Text>("MissionFailed");
            panel.text = "MISSION FAILED";
            return panel.gameObject;
        });

        // 演出 (パーティクルの付いたものは再生が終わると消える)
        foreach (string path in new[] { "Animation/EnemyEmission", "Animation/Enemy/BossLanding", "Animation/Enemy/EnemyJump",
                                        "Particle/ChangeSmoke", "Animation/MissionClear", "Animation/MissionClearFire" }) {
            // Keeps the text after the last slash as the object name, so
            // "Animation/Enemy/BossLanding" gives "BossLanding". A path with no slash gives -1 + 1
            // = 0 and keeps the whole string.
            string name = path.Substring(path.LastIndexOf('/') + 1);
            // name is declared inside the loop body, so each lambda captures its own value rather
            // than the last path's name.
            UnityHost.RegisterPrefab(path, () => CreateParticle(name, true));
        }
        foreach (string path in new[] { "Animation/Warning/Warning", "Particle/MiniHanabi" }) {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            // Names are taken the same way, but false leaves these effects without
            // AutoDestroyParticle, so they stay after playback.
            UnityHost.RegisterPrefab(path, () => CreateParticle(name, false));
        }
        // 呼び出し側が消す演出 (FieldEffectFunc, FieldGridEffect)
        foreach (string name in new[] { "ReflectorEmission", "FirePillar", "GimmickBreak", "GimmickHit", "WaterVapor", "Paralyze",
                                        "Explode2", "Explode3", "Explode4", "ExplodeClearBonus", "ThunderFloor" }) {
            // A foreach variable is fresh for each iteration, so every registered lambda builds
            // the object for its own name.
            UnityHost.RegisterPrefab("Animation/" + name, () => new GameObject(name));
        }

        // ギミックのモデル (BattleModelCache: MGimmick.modelFormat と耐久値から)
        foreach (string name in new[] { "MoveWall", "Obstacle1_1", "Obstacle2_1", "Obstacle2_2", "Obstacle2_3", "Obstacle2_4", "Obstacle2_5",
                                        "Obstacle3_1", "CoreBlock", "Mine1", "Mine2", "Mine3", "Warp3D", "Detonator", "FloatMine",
                                        "TresureBox", "IceBlock1", "IceBlock2", "Pipe_I", "Pipe_L", "ForbiddenFloor", "BarrierMachine",
                                        "Mirror", "ClearBomb", "Missile" }) {
            // Each path is "Model/Gimmicks/" plus the name, for example "Model/Gimmicks/Mine2",
            // and builds an empty object of that name.
            UnityHost.RegisterPrefab("Model/Gimmicks/" + name, () => new GameObject(name));
        }
        // These six paths build objects carrying a BlockAnimation component. The path need not
        // match the component, as with SpringFloor, which holds JumpFloor.
        UnityHost.RegisterPrefab("Model/Gimmicks/MoveFloor", () => UnityHost.Create<BlockAnimation.MoveFloor>("MoveFloor").gameObject);
        UnityHost.RegisterPrefab("Model/Gimmicks/SpringFloor", () => UnityHost.Create<BlockAnimation.JumpFloor>("SpringFloor").gameObject);
        UnityHost.RegisterPrefab("Model/Gimmicks/SwitchFloor", () => UnityHost.Create<BlockAnimation.SwitchFloor>("SwitchFloor").gameObject);
        UnityHost.RegisterPrefab("Model/Gimmicks/BarrierFloor", () => UnityHost.Create<BlockAnimation.BarrierFloor>("BarrierFloor").gameObject);
        UnityHost.RegisterPrefab("Model/Gimmicks/Mushroom", () => UnityHost.Create<BlockAnimation.Mushroom>("Mushroom").gameObject);
        UnityHost.RegisterPrefab("Model/Gimmicks/BlockMaker", () => UnityHost.Create<BlockAnimation.BlockMaker>("BlockMaker").gameObject);
    }

    // 戦闘画面: フィールド (盤面) と手前のキャンバスの UI。発射は BallTrigger を下へドラッグ
    static void BuildBattleScene()
    {
        // The camera sits at z = -10, the same depth the field image's texture camera is given
        // below.
        var camera = UnityHost.Create<Camera>("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);

        var field = UnityHost.Create<Field>("Field");
        // Tagged Field, the same tag FieldImage receives.
        field.tag = TagName.Field.ToString();
        UnityHost.Create<FieldLines>("FieldLines", field.transform);
        // ボールは戦闘開始時に Field が作る
        Object.DestroyImmediate(field.ball.gameObject);
        field.ball = null;

        // 盤面の UI は手前のキャンバスに置く
        var canvas = field.frontCanvas.transform;
        // Each name is looked up as a direct child of the field, and a missing one makes Find
        // return null and SetParent throw. Passing false keeps each part's local position instead
        // of its world position.
        foreach (string name in new[] { "_restBombs", "_victoryCondNum", "_bossIcon", "_bossHp", "_guideArrow", "_cardHolder",
                                        "_ballTrigger", "_scoreFrame", "_comboInfo", "_itemButton", "_energyButton" }) {
            field.transform.Find(name).SetParent(canvas, false);
        }

        // Field を指す参照 (ホストが作った別の Field の代わりにこの Field)
        var trigger = field.ballTrigger;
        // Drops the trigger's own _field child, if it has one, and points its _field at this
        // scene's Field.
        ReplaceChildWith(trigger, "_field", field);
        trigger.name = "BallTrigger";
        // The trigger gets four gestures: transform, tap, press and release.
        trigger.gameObject.AddComponent<TransformGesture>();
        trigger.gameObject.AddComponent<TapGesture>();
        trigger.gameObject.AddComponent<PressGesture>();
        trigger.gameObject.AddComponent<ReleaseGesture>();

        var itemButton = field.itemButton;
        ReplaceChildWith(itemButton, "_field", field);
        itemButton.name = "ItemButton";
        // Clicking the new Button calls itemButton.OnClicked.
        AddButton(itemButton.gameObject, itemButton.OnClicked);

        var energyButton = field.energyButton;
        ReplaceChildWith(energyButton, "_field", field);
        energyButton.name = "EnergyButton";
        AddButton(energyButton.gameObject, energyButton.OnClicked);

        // Unlike the parts above, the back button is created directly under the front canvas
        // rather than moved there.
        var backButton = UnityHost.Create<BattleBackButton>("BackButton", canvas);
        ReplaceChildWith(backButton, "_field", field);

        // 勝利条件のアイコン (VictoryConditions の数)
        field.transform.GetComponentInChildren<VictoryCondNum>(true).condSprites = new Sprite[System.Enum.GetValues(typeof(VictoryConditions)).Length];

        // カードホルダー: 左から並ぶ三つの枠、それぞれに扉 (Image)
        var holder = canvas.Find("_cardHolder");
        for (int i = 0; i < Field.MAX_CARD_NUM; i++) {
            var slot = UnityHost.Create<RectTransform>("Slot" + i, holder);
            // Slots are 200 apart and centred on slot 1: i = 0, 1, 2 give x = -200, 0, 200.
            slot.anchoredPosition = new Vector2((i - 1) * 200, 0);
            UnityHost.Create<Image>("Gate", slot);
        }
    }

    // ステージ確認ウィンドウの裏で読み込むフィールドの絵
    static void BuildFieldImageScene()
    {
        // Gets the same tag as the battle Field.
        var image = UnityHost.Create<FieldImage>("FieldImage");
        image.tag = TagName.Field.ToString();
        // Moves the _textureCamera child to z = -10, matching the battle camera.
        image.transform.Find("_textureCamera").localPosition = new Vector3(0, 0, -10);
    }

    static GameObject BuildAliceBomb()
    {
        // Builds AliceBomb → Scaler → CenterLine, with the Charge particle system as a second
        // direct child of AliceBomb.
        var bomb = new GameObject("AliceBomb");
        var scaler = new GameObject("Scaler");
        scaler.transform.SetParent(bomb.transform, false);
        new GameObject("CenterLine").transform.SetParent(scaler.transform, false);
        UnityHost.Create<ParticleSystem>("Charge", bomb.transform);
        return bomb;
    }

    // パーティクルの演出 (autoDestroy なら再生が終わると消える)
    static GameObject CreateParticle(string name, bool autoDestroy)
    {
        // A ParticleSystem is added in every case; autoDestroy only decides whether
        // AutoDestroyParticle is added as well.
        var effect = new GameObject(name);
        effect.AddComponent<ParticleSystem>();
        if (autoDestroy) {
            effect.AddComponent<AutoDestroyParticle>();
        }
        return effect;
    }
}
