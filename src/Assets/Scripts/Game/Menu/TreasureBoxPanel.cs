/*
 * Shows one storage box slot and reacts to taps on it. SetTreasureBox stores the box and redraws
 * it. CheckUpdate is called each second and redraws fully when the box state differs from the last
 * drawn state; otherwise it refreshes only the countdown while the box is opening. A tap plays a
 * sound and, depending on state, calls a PageCommonFunc unlock or open helper. UpdateView is
 * passed as the callback where a helper takes one, so the panel redraws afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using BombsParty.SaveData;

/// <summary>
/// 格納庫ページのコンテナ1枠
/// </summary>
public class TreasureBoxPanel : MonoBehaviour {
    [SerializeField]
    private Image _boxImage = null;
    [SerializeField]
    private Text _nameText = null;
    [SerializeField]
    private Text _stateText = null;
    [SerializeField]
    private Text _timeText = null;

    PTreasureBox _pTreasureBox;
    /// <summary>
    /// This is the state seen at the last redraw; CheckUpdate compares it with the box to detect
    /// changes.
    /// </summary>
    PTreasureBox.StateIndex _stateIndex;

    public PTreasureBox pTreasureBox { get { return _pTreasureBox; } }

    public void SetTreasureBox(PTreasureBox data) {
        _pTreasureBox = data;
        UpdateView();
    }

    public bool IsEmpty() {
        // A panel with no box counts as empty.
        return _pTreasureBox == null || _pTreasureBox.stateIndex == PTreasureBox.StateIndex.NONE;
    }

    public bool IsOpening() {
        return _pTreasureBox != null && _pTreasureBox.stateIndex == PTreasureBox.StateIndex.OPENING;
    }

    // 毎秒の更新(残り時間と状態の変化)
    public void CheckUpdate() {
        if (_pTreasureBox == null) return;
        if (_stateIndex != _pTreasureBox.stateIndex) {
            UpdateView();
            return;
        }
        if (_stateIndex == PTreasureBox.StateIndex.OPENING) {
            UpdateTime();
        }
    }

    /// <summary>
    /// UpdateView needs a box; it is reached from SetTreasureBox, from CheckUpdate after its null
    /// check, or through OnSelect callbacks after IsEmpty.
    /// </summary>
    void UpdateView() {
        _stateIndex = _pTreasureBox.stateIndex;
        bool isEmpty = (_stateIndex == PTreasureBox.StateIndex.NONE);
        _boxImage.gameObject.SetActive(!isEmpty);
        // The countdown text is shown only while the box is opening.
        _timeText.gameObject.SetActive(_stateIndex == PTreasureBox.StateIndex.OPENING);
        if (isEmpty) {
            _nameText.text = string.Empty;
            _stateText.text = "空き";
            return;
        }
        MTreasureBox mBox = _pTreasureBox.mData;
        _boxImage.sprite = SpriteLoadFunc.GetPooledSprite(SpriteLoadFunc.GetTreasureBoxThumbnailPath(mBox));
        _nameText.text = mBox.name;
        switch (_stateIndex) {
        case PTreasureBox.StateIndex.PENDING:
            // A pending box shows its full unlock duration, not a countdown.
            _stateText.text = "開錠時間 " + TimeFunc.MakeRestTimeStr000000(mBox.openSeconds);
            break;
        case PTreasureBox.StateIndex.OPENING:
            _stateText.text = "開錠中";
            UpdateTime();
            break;
        case PTreasureBox.StateIndex.FINISHED:
            _stateText.text = "開封できます";
            break;
        }
    }

    void UpdateTime() {
        // The remaining time is the end time minus now; an end 90 seconds away gives 90, and a
        // past end gives a negative count.
        TimeSpan restTime = TimeFunc.ToDateTime(_pTreasureBox.openEndTime) - TimeFunc.CurrentTime;
        _timeText.text = TimeFunc.MakeRestTimeStr000000((long)restTime.TotalSeconds);
    }

    /// <summary>
    /// パネルが押された時
    /// </summary>
    public void OnSelect() {
        if (IsEmpty()) return;
        SeDefine.BUTTON_SELECT.Play();

        switch (_pTreasureBox.stateIndex) {
        case PTreasureBox.StateIndex.PENDING:
            // Only one box unlocks at a time, so while another is opening, this pending box takes
            // the same path as an opening one, with a message.
            if (MgrTreasureBox.HasAnyOpeningBox()) {
                // 開錠は一つずつ
                PageCommonFunc.UnlockTreasureBoxWithWp(_pTreasureBox, "他のコンテナを開錠中です", UpdateView);
            } else {
                PageCommonFunc.UnlockTreasureBoxStart(_pTreasureBox, UpdateView);
            }
            break;
        case PTreasureBox.StateIndex.OPENING:
            PageCommonFunc.UnlockTreasureBoxWithWp(_pTreasureBox, null, UpdateView);
            break;
        case PTreasureBox.StateIndex.FINISHED:
            PageCommonFunc.OpenTreasureBox(_pTreasureBox);
            // The panel redraws after opening so the slot shows the box's new state.
            UpdateView();
            break;
        }
    }
}
