/*
 * Shows a countdown on the menu for the next treasure box that is opening. A dirty flag, set in
 * Start, by the static SetDirty, or when the countdown reaches zero, makes Update query the next
 * box again in UpdateView. A TimeScheduler calls UpdatePerSecond to redraw the remaining time.
 * SetDirty acts only after Start has stored _instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MenuTreasureBoxInfo : MonoBehaviour {

    private static MenuTreasureBoxInfo _instance;

    [SerializeField] RectTransform _timePanel;
    [SerializeField] Text _timeText;

    bool _dirty;
    BombsParty.SaveData.PTreasureBox _nextBox;
    TimeScheduler _timeScheduler = new TimeScheduler();

    public static void SetDirty() {
        // Unity's bool conversion is false for a destroyed instance, so calls made after this
        // object is gone are ignored.
        if (_instance) {
            _instance._dirty = true;
        }
    }

    void Start() {
        _dirty = true;
        _timeScheduler.SetUpdatePerSecond(UpdatePerSecond);
        _timeScheduler.Start();
        _instance = this;

        if (TutorialLockHelper.Locked(TutorialLock.MENU_CONTAINER)) {
            this.gameObject.SetActive(false);
        }
    }
    void Update() {
        if (_dirty) {
            UpdateView();
            _dirty = false;
        }
        _timeScheduler.Update();
    }

    void UpdatePerSecond() {
        if (_nextBox != null && _timePanel.gameObject.activeSelf) {
            DateTime timeOpenEnd = TimeFunc.ToDateTime(_nextBox.openEndTime);

            TimeSpan timeSpan = timeOpenEnd - TimeFunc.CurrentTime;
            // Seconds are truncated; at zero or below the next frame queries the box again.
            long restTimeSec = (long)timeSpan.TotalSeconds;
            _timeText.text = TimeFunc.MakeRestTimeStr000000(restTimeSec);

            if (restTimeSec <= 0) {
                _dirty = true;
            }
        }
    }

    void UpdateView() {
        _nextBox = MgrTreasureBox.GetNextOpeningBox();
        if (_nextBox == null) {
            _timePanel.gameObject.SetActive(false);
            return;
        }
        var stateIndex = _nextBox.stateIndex;
        if (stateIndex == BombsParty.SaveData.PTreasureBox.StateIndex.FINISHED) {
            _timePanel.gameObject.SetActive(false);
            return;
        }
        // The text stays blank until the next per-second tick fills it.
        _timeText.text = string.Empty;
        _timePanel.gameObject.SetActive(true);
    }
}
