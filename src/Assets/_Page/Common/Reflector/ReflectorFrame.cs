/*
 * Fills a reflector's display parts from a PReflector: thumbnail, rarity frame, effect icon and
 * level text.
 */
using BombsParty.SaveData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 反射盤の絵(サムネイル、レアリティ枠、レベル、効果アイコン)
/// </summary>
public class ReflectorFrame : MonoBehaviour
{
    /// <summary>
    /// 反射盤画像
    /// </summary>
    [SerializeField] private Image _reflectorImage;

    /// <summary>
    /// レアリティごとの枠 (N は枠なし)
    /// </summary>
    [SerializeField] private Image _frameImage;

    /// <summary>
    /// 効果アイコン
    /// </summary>
    [SerializeField] private Image _effectIcon;

    /// <summary>
    /// レベル
    /// </summary>
    [SerializeField] private Text _level;

    public void SetData(PReflector data)
    {
        MReflector mData = data.mData;

        _reflectorImage.sprite = SpriteLoadFunc.GetReflectorThumbnail(mData);

        Sprite frame = SpriteLoadFunc.GetReflectorFrame(mData);
        _frameImage.sprite = frame;
        // A part without a sprite is hidden rather than shown as an empty image, as for a rarity
        // that has no frame.
        _frameImage.gameObject.SetActive(frame != null);

        // The icon is chosen by the reflector's level.
        Sprite icon = mData.GetEffectIconSprite(data.level);
        _effectIcon.sprite = icon;
        _effectIcon.gameObject.SetActive(icon != null);

        // Level 5 shows Lv.5.
        _level.text = "Lv." + data.level;
    }
}
