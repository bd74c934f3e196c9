/*
 * Shows the stack of extra boxes as an image with a count, and hides itself when the box state is
 * NONE. A tap does nothing unless the box is finished; then it opens the whole stack through
 * PageCommonFunc and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

using BombsParty.SaveData;

/// <summary>
/// 格納庫ページの拡張コンテナ(ミッション失敗で得るコンテナ)
/// </summary>
public class TreasureBoxPanelExtra : MonoBehaviour {
    [SerializeField]
    private Image _boxImage = null;
    [SerializeField]
    private Text _numText = null;

    PTreasureBox _pTreasureBox;

    public void SetTreasureBox(PTreasureBox data) {
        _pTreasureBox = data;
        UpdateView();
    }

    void UpdateView() {
        // The sprite and count are set even when the panel has just been hidden.
        gameObject.SetActive(_pTreasureBox.stateIndex != PTreasureBox.StateIndex.NONE);
        _boxImage.sprite = SpriteLoadFunc.GetPooledSprite(SpriteLoadFunc.GetTreasureBoxThumbnailPath(_pTreasureBox.mData));
        _numText.text = "x" + _pTreasureBox.havingNum;
    }

    /// <summary>
    /// パネルが押された時
    /// </summary>
    public void OnSelect() {
        if (_pTreasureBox == null || _pTreasureBox.stateIndex != PTreasureBox.StateIndex.FINISHED) return;
        SeDefine.BUTTON_SELECT.Play();

        // まとめて開封
        PageCommonFunc.OpenTreasureBox(_pTreasureBox);
        UpdateView();
    }
}
