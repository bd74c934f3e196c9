/*
 * Builds and runs the reflector upgrade confirmation dialog. Show loads the prefab from Resources,
 * places it under the main canvas and calls Open, which fills every widget from one PReflector
 * before the window opens. Init keeps the reflector in _data, sets up the coin-priced upgrade
 * button, and fills four UpgradeParamGroup rows with current values beside the gain the next level
 * brings. A click on the button rechecks coins, asks MgrReflector to upgrade, plays a sound,
 * refreshes the reflector window, shows a notice and closes this dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeConfirm : DialogWindowBase {

    [SerializeField] private ReflectorFrame _reflectorFrame;
    [SerializeField] private Text _name;
    [SerializeField] private Text _level;
    [SerializeField] private Image _rarityIcon;
    [SerializeField] private ExpBar _expBar;

    [SerializeField] private UpgradeParamGroup _paramLevel;
    [SerializeField] private UpgradeParamGroup _paramDurability;
    [SerializeField] private UpgradeParamGroup _paramDamage;
    [SerializeField] private UpgradeParamGroup _paramSkill;

    [SerializeField] private DialogCurrencyInfo _currencyInfo;
    [SerializeField] private DialogButtonStone _btnUpgrade;

    /// <summary>
    /// Set by Init and read by OnClickUpgradeButton, so Open must run before the button can act.
    /// </summary>
    private BombsParty.SaveData.PReflector _data;

    //--------------------------------

    public static UpgradeConfirm Show( BombsParty.SaveData.PReflector data ) {
        var mainCanvas = MainCanvas.GetMainCanvas();
        // AddInvalidLayer returns an action, which Open passes on to OpenWindow as its callback.
        var funcInvalid = mainCanvas.AddInvalidLayer();
        var loadPrefab = Resources.Load<GameObject>("Prefabs/Parts/UpgradeConfirm");
        var obj = GameObject.Instantiate(loadPrefab);
        obj.transform.SetParent( mainCanvas.transform );
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        // As the last sibling, the dialog draws above the canvas's other children.
        obj.transform.SetAsLastSibling();
        var instance = obj.GetComponent<UpgradeConfirm>();
        instance.Open(data, funcInvalid);
        return instance;
    }

    /// <summary>
    /// Gives callers access to the button after Show returns.
    /// </summary>
    public DialogButtonStone btnUpgrade { get { return _btnUpgrade; } }

    //--------------------------------

    public void Open( BombsParty.SaveData.PReflector data, System.Action callback ) {
        Init(data);
        OpenWindow(callback);
    }

    private void Init( BombsParty.SaveData.PReflector data ) {
        _data = data;

        _reflectorFrame.SetData(data);
        _name.text = data.mData.name;
        _level.text = "" + data.level;
        _rarityIcon.sprite = SpriteLoadFunc.GetReflectorRarityIcon(data.mData);

        // The bar shows havingNum against the exp the next level needs.
        _expBar.SetValue(data.havingNum, data.GetNextLevelNeedExp());

        _currencyInfo.SetSetting(GameCurrency.VC_COIN);

        DialogSetting.ButtonForExchange btnSetting = new DialogSetting.ButtonForExchange();
        btnSetting.callback = OnClickUpgradeButton;
        btnSetting.currency = GameCurrency.VC_COIN;
        // The price on the button is the same upgradePrice that OnClickUpgradeButton checks
        // against the coin count.
        btnSetting.price = data.upgradePrice;
        // No click sound is set here; the powerup sound plays only after the upgrade succeeds.
        btnSetting.clickSe = null;
        btnSetting.text = "アップグレード";
        _btnUpgrade.SetSetting(btnSetting);

        UpdateLevelInfo(data);
        UpdateDurabilityInfo(data);
        UpdateDamageBonusInfo(data);
        UpdateSkillInfo(data);
    }

    private void UpdateLevelInfo( BombsParty.SaveData.PReflector data ) {
        var group = _paramLevel;
        group.label = "レベル";
        group.paramInfos[0].paramValue = "" + data.level;
        // The level row always shows "+1" with the up effect, matching lvAfter = lvBefore + 1 in
        // the click handler.
        group.paramInfos[0].SetParamAddValue(1);
        group.paramUpEffect = true;
    }


    private void UpdateDurabilityInfo( BombsParty.SaveData.PReflector data ) {
        var mData = data.mData;
        int lv = data.level;
        int lvNext = data.level + 1;
        // The gain is the master value at the next level minus the value at the current level. For
        // example, 12 then 15 gives +3; a gain of 0 hides the add text and the up effect. The
        // shown value itself comes from data.durability.
        int addVal = mData.GetDurability(lvNext) - mData.GetDurability(lv);

        var group = _paramDurability;
        group.label = "反射回数";
        group.paramInfos[0].paramValue = "" + data.durability;
        group.paramInfos[0].SetParamAddValue(addVal);
        group.paramUpEffect = (addVal != 0);
    }


    private void UpdateDamageBonusInfo( BombsParty.SaveData.PReflector data ) {
        var mData = data.mData;
        int lv = data.level;
        int lvNext = data.level + 1;
        // Same difference as durability, but for the damage bonus. A negative gain shows in red
        // through the int overload of SetParamAddValue.
        int addVal = mData.GetDamageBonus(lvNext) - mData.GetDamageBonus(lv);

        var group = _paramDamage;
        group.label = "ダメージボーナス";
        group.paramInfos[0].paramValue = "+" + data.damageBonus + "%";
        group.paramInfos[0].SetParamAddValue(addVal);
        group.paramUpEffect = (addVal != 0);
    }


    private void UpdateSkillInfo( BombsParty.SaveData.PReflector data ) {
        var blockEffect = data.blockEffect;
        var group = _paramSkill;

        group.label = "特殊能力";
        // The marker starts off and is switched on only when the label carries a range or value
        // add text.
        group.paramUpEffect = false;

        // 初期化
        group.paramInfos[0].gameObject.SetActive(false);
        group.paramInfos[1].gameObject.SetActive(false);

        // With no effect, the explanation falls back to the group's no-data text and the icon is
        // hidden.
        if( (blockEffect == null) || (blockEffect.type == BlockEffectType.NONE) ) {
            group.SetExpl(null);
            group.iconImage.gameObject.SetActive(false);
            return;
        }

        var effectNext = data.mData.GetBlockEffect(data.level + 1);
        // The label compares the current effect with the next level's effect to build the range
        // and value texts and their add texts.
        var label = blockEffect.GetEffectLabel(effectNext);
        if( label == null ) {
            // なし
            return;
        }

        group.SetExpl(label.explanation);
        if( label.rangeLabel != null ) {
            var info = group.paramInfos[0];
            info.gameObject.SetActive(true);
            info.label = label.rangeLabel;
            info.paramValue = label.rangeText;
            // Clears the add text first, so a row without rangeAddText shows no increase.
            info.SetParamAddValue((string)null);

            if( label.rangeAddText != null ) {
                group.paramUpEffect = true;
                info.SetParamAddValue(label.rangeAddText);
            }
        }

        if( label.valueLabel != null ) {
            // The second slot is used for the value line, the first for the range line.
            var info = group.paramInfos[1];
            info.gameObject.SetActive(true);
            info.label = label.valueLabel;
            info.paramValue = label.valueText;
            info.SetParamAddValue((string)null);

            if( label.valueAddText != null ) {
                group.paramUpEffect = true;
                info.SetParamAddValue(label.valueAddText);
            }
        }

        // The icon belongs to the current level's effect; a null sprite hides the image.
        var icon = data.mData.GetEffectIconSprite(data.level);
        group.iconImage.sprite = icon;
        group.iconImage.gameObject.SetActive(icon != null);
    }

    private void OnClickUpgradeButton() {
        // Clicks are ignored once the window has closed.
        if ( isClosed ) return;

        // Coins are rechecked at click time against upgradePrice. On a shortage the code only
        // warns, and the dialog stays open.
        if( MgrPersonalItem.coinNum < _data.upgradePrice ) {
            // 費用が不足
            DialogFunc.AddWarningDialog("費用が不足しています");
            return;
        }

        // Levels are captured before the upgrade for the notice text.
        int lvBefore = _data.level;
        int lvAfter = lvBefore + 1;

        // アップグレード
        bool succ = MgrReflector.UpgradeReflector(_data.mData);
        // On failure the code shows the fatal error dialog and returns without closing.
        if( !succ ) {
            DialogFunc.AddErrorFatal();
            return;
        }

        // SE音
        SeDefine.BUTTON_POWERUP.Play();

        // ウィンドウ情報更新(合成バー)
        ReflectorParams.UpdateWindowInfo();

        // ダイアログ表示
        string text = string.Format(
            "『{2}』\nアップグレードしました\nレベル：{0} => {1}",
                lvBefore,
                lvAfter,
                _data.mData.name
            );
        // In the format, {0} is the old level, {1} the new level and {2} the reflector name.
        DialogFunc.AddNoticeDialog(text);

        // 閉じる
        CloseWindow();
    }
}
