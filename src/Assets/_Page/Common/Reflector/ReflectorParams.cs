/*
 * Dialog that shows one reflector's name, level, rarity, exp bar, durability, damage bonus and
 * block effect, with optional exchange, upgrade and deck-change buttons. The static Show methods
 * instantiate the prefab under the main canvas and call Open. Open records the window as the
 * static instance, runs the one-time button layout in Init, then draws the data in UpdateView. The
 * Setting object decides which buttons exist: a null callback or null exchange setting hides that
 * button. UpdateWindowInfo lets other code redraw the most recently opened window after the
 * reflector data changes.
 */
using BombsParty.SaveData;
using UnityEngine;
using System;
using UnityEngine.UI;

public class ReflectorParams : DialogWindowBase
{
    // ----------------------------------------------
    // serialize

    /// <summary>
    /// 反射盤画像
    /// </summary>
    [SerializeField] private ReflectorFrame _reflectorFrame;

    /// <summary>
    /// 名前
    /// </summary>
    [SerializeField] private Text _name;

    /// <summary>
    /// レベル
    /// </summary>
    [SerializeField] private Text _level;

    /// <summary>
    /// レアリティ
    /// </summary>
    [SerializeField] private Image _rarityIcon;

    /// <summary>
    /// アップグレードに要する経験値のバー
    /// </summary>
    [SerializeField] private ExpBar _expBar;

    /// <summary>
    /// 耐久性
    /// </summary>
    [SerializeField] private UpgradeParamGroup _paramDurability;

    /// <summary>
    /// 攻撃力増加
    /// </summary>
    [SerializeField] private UpgradeParamGroup _paramDamage;

    /// <summary>
    /// ブロック効果
    /// </summary>
    [SerializeField] private UpgradeParamGroup _paramSkill;

    /// <summary>
    /// 交換ボタン
    /// </summary>
    [SerializeField] private DialogButtonStone _btnExchange;

    /// <summary>
    /// アップグレードボタン
    /// </summary>
    [SerializeField] private DialogButton _btnUpgrade;

    /// <summary>
    /// 編成変更ボタン
    /// </summary>
    [SerializeField] private DialogButton _btnDeckChange;

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    [SerializeField] private DialogButton _btnClose;

    /// <summary>
    /// 表示設定
    /// </summary>
    private Setting _setting;

    /// <summary>
    /// Set by Open. It points to the last window opened, not to every open one.
    /// </summary>
    private static ReflectorParams _instance;


    /// <summary>
    /// What a window shows and which buttons it offers. data must be non-null, because UpdateView
    /// reads it without a check.
    /// </summary>
    public class Setting
    {
        public PReflector data;
        public Action deckCallback;
        public Action upgradeCallback;
        public DialogSetting.ButtonForExchange exchange;
    }

    public static void UpdateWindowInfo()
    {
        if (_instance != null)
        {
            _instance.UpdateView();
        }
    }

    /// <summary>
    /// Only in deck mode do the edit and upgrade callbacks get set. Outside deck mode both stay
    /// null, so those buttons are hidden. This overload never sets exchange, so the exchange button
    /// is always removed.
    /// </summary>
    public static ReflectorParams Show(PReflector data, bool isDeck)
    {
        Setting setting = new Setting();

        setting.data = data;

        if (isDeck)
        {
            setting.deckCallback = delegate
            {
                DeckChangeWindow.Show(data);
            };

            setting.upgradeCallback = delegate
            {
                UpgradeConfirm.Show(data);
            };

        }

        return ReflectorParams.Show(setting);
    }
    public static ReflectorParams Show(Setting setting)
    {
        MainCanvas canvas = MainCanvas.GetMainCanvas();
        // The action returned here is handed to OpenWindow along with the window.
        Action callback = canvas.AddInvalidLayer();

        GameObject obj = Resources.Load<GameObject>("Prefabs/Parts/ReflectorParams");
        GameObject winObj = UnityEngine.Object.Instantiate(obj);
        winObj.transform.SetParent(canvas.transform);
        winObj.transform.localPosition = Vector3.zero;
        winObj.transform.localScale = Vector3.one;
        // Moving the window to the last sibling draws it above the canvas's other children.
        winObj.transform.SetAsLastSibling();

        ReflectorParams window = winObj.GetComponent<ReflectorParams>();
        window.Open(setting, callback);
        return window;
    }
    // -----------------------------------------------

    /// <summary>
    /// アップグレードボタン
    /// </summary>
    public DialogButton btnUpgrade
    {
        get { return _btnUpgrade; }
    }

    /// <summary>
    /// 編成ボタン
    /// </summary>
    public DialogButton btnDeckChange
    {
        get { return _btnDeckChange; }
    }

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    public DialogButton btnClose
    {
        get { return _btnClose; }
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void Open(Setting setting, Action callback)
    {
        // The instance must be set before anything else, so UpdateWindowInfo can reach this window
        // while it is open.
        _instance = this;
        _setting = setting;
        // Init has to run only once per window. UpdateExchangeButton shrinks the window height
        // each time it hides the button, so a second call would shrink it again. UpdateView has no
        // such effect and can be rerun.
        this.Init();
        this.UpdateView();
        this.OpenWindow(callback);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init()
    {
        this.UpdateExchangeButton();
        this.UpdateDeckChangeButton();
    }

    /// <summary>
    /// 表示を更新
    /// </summary>
    private void UpdateView()
    {
        PReflector pData = _setting.data;
        MReflector mData = pData.mData;

        _reflectorFrame.SetData(pData);

        _name.text = mData.name;
        // Converted to text by concatenation with an empty string.
        _level.text = "" + pData.level;
        _rarityIcon.sprite = SpriteLoadFunc.GetReflectorRarityIcon(mData);
        // The bar shows the owned count against the exp needed for the next level.
        _expBar.SetValue(pData.havingNum, pData.GetNextLevelNeedExp());

        // The upgrade button is rebuilt here rather than in Init, so a redraw after an upgrade
        // also re-checks IsEnableUpgrade.
        this.UpdateUpgradeButton();

        // 耐久
        this.UpdateDurabilityInfo(pData);

        // ダメージボーナス
        this.UpdateDamageBonusInfo(pData);

        // ブロック効果
        this.UpdateSkillInfo(pData);
    }

    /// <summary>
    /// アップグレードボタンを更新
    /// </summary>
    private void UpdateUpgradeButton()
    {
        if (_setting.upgradeCallback == null)
        {
            _btnUpgrade.gameObject.SetActive(false);
        }
        else
        {
            // The button's action is the upgrade callback from Setting. CloseWindow is passed
            // along with it.
            DialogSetting.Button btn = new DialogSetting.Button()
            {
                color = DialogSetting.ButtonColor.GREEN,
                text = "アップグレード",
                callback = _setting.upgradeCallback,
            };

            _btnUpgrade.SetSetting(btn, this.CloseWindow);
            // The button stays visible but is greyed out when the reflector cannot be upgraded.
            _btnUpgrade.SetEnable(_setting.data.IsEnableUpgrade);
        }
    }

    /// <summary>
    /// 交換ボタンを更新
    /// </summary>
    private void UpdateExchangeButton()
    {
        // When an exchange setting is given, the stone button is configured and no layout change
        // happens.
        if (_setting.exchange != null)
        {
            _btnExchange.SetSetting(_setting.exchange, this.CloseWindow);
            return;
        }

        _btnExchange.gameObject.SetActive(false);
        // The window is shrunk by the hidden button's height times its vertical scale, plus 10.
        // For example, a button 80 high at scale 1 removes 90 from the window height, closing the
        // gap it leaves.
        float addY = (((RectTransform)_btnExchange.transform).sizeDelta.y
            * _btnExchange.transform.localScale.y) + 10;

        RectTransform rt = (RectTransform)this.transform;

        Vector2 v = rt.sizeDelta;
        v.y -= addY;
        rt.sizeDelta = v;
    }


    /// <summary>
    /// デッキボタンを更新
    /// </summary>
    private void UpdateDeckChangeButton()
    {
        // No deck callback means the edit button is hidden. The close button is then moved to x =
        // 0 so it sits centred alone.
        if (_setting.deckCallback == null)
        {
            _btnDeckChange.gameObject.SetActive(false);

            // デッキボタンが表示されないので位置を補正
            RectTransform rt = (RectTransform)_btnClose.transform;
            Vector3 pos = rt.anchoredPosition3D;
            pos.x = 0;
            rt.anchoredPosition3D = pos;
        }
        else
        {
            DialogSetting.Button btn = new DialogSetting.Button()
            {
                color = DialogSetting.ButtonColor.BLUE,
                text = "編成",
                callback = _setting.deckCallback,
            };

            _btnDeckChange.SetSetting(btn, this.CloseWindow);

            // A reflector with a positive deckPosIndex is already in the deck, so the edit button
            // is shown but disabled. DeckChangeWindow.Show also refuses such reflectors.
            if (_setting.data.deckPosIndex > 0)
            {
                _btnDeckChange.SetEnable(false);
            }
        }

        // The close button is always set up, whichever branch ran above. It has no callback of its
        // own beyond CloseWindow.
        DialogSetting.Button btn2 = new DialogSetting.Button()
        {
            color = DialogSetting.ButtonColor.RED,
            text = "閉じる",
        };
        _btnClose.SetSetting(btn2, this.CloseWindow);
    }

    /// <summary>
    /// 耐久性
    /// </summary>
    private void UpdateDurabilityInfo(PReflector data)
    {
        UpgradeParamGroup param = _paramDurability;
        param.label = "反射回数";
        // Only the first row of this group is used, and it shows the raw durability value.
        param.paramInfos[0].paramValue = "" + data.durability;
    }

    /// <summary>
    /// ダメージボーナス
    /// </summary>
    private void UpdateDamageBonusInfo(PReflector data)
    {
        UpgradeParamGroup param = _paramDamage;
        param.label = "ダメージボーナス";
        // Shown with a plus sign and a percent sign. For example, a damageBonus of 15 is shown as
        // "+15%".
        param.paramInfos[0].paramValue = "+" + data.damageBonus + "%";
    }

    /// <summary>
    /// スキル情報
    /// </summary>
    private void UpdateSkillInfo(PReflector data)
    {
        BlockEffect effect = data.blockEffect;
        UpgradeParamGroup param = _paramSkill;
        param.label = "特殊能力";
        // Both detail rows and the highlight are reset first. Without this, a redraw of a
        // reflector that lost its effect, or a reused group, would keep the old rows visible.
        param.paramUpEffect = false;
        param.paramInfos[0].gameObject.SetActive(false);
        param.paramInfos[1].gameObject.SetActive(false);

        // With no effect, the explanation is cleared and the icon is hidden, leaving only the
        // label.
        if (effect == null || effect.type == BlockEffectType.NONE)
        {
            param.SetExpl(null);
            param.iconImage.gameObject.SetActive(false);
            return;
        }

        var label = effect.GetEffectLabel();
        // A missing label ends the method with the rows still hidden and the explanation and icon
        // left as they were.
        if (label == null)
        {
            return;
        }

        param.paramUpEffect = true;
        param.SetExpl(label.explanation);

        // Each row appears only when the label provides its caption: the range row uses slot 0 and
        // the value row uses slot 1.
        if (label.rangeLabel != null)
        {
            var info0 = param.paramInfos[0];
            info0.gameObject.SetActive(true); ;
            info0.label = label.rangeLabel;
            info0.paramValue = label.rangeText;
        }

        if (label.valueLabel != null)
        {
            var info1 = param.paramInfos[1];
            info1.gameObject.SetActive(true);
            info1.label = label.valueLabel;
            info1.paramValue = label.valueText;
        }

        // The icon depends on the reflector's current level. It is hidden when no sprite is
        // returned for that level.
        Sprite sprite = data.mData.GetEffectIconSprite(data.level);
        param.iconImage.sprite = sprite;
        param.iconImage.gameObject.SetActive(sprite != null);
    }
}
