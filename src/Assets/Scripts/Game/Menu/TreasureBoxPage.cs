/*
 * Treasure box list page, built on its first activation. Extra boxes come first: the
 * mission-failed box fills its own panel, and pending boxes are started or finished boxes opened.
 * Then, if time isn't available and the unlock isn't tutorial-locked, a network warning is shown
 * and the build stops. Otherwise one panel per common box is stacked downward, one per frame. A
 * per-second tick calls CheckUpdate on each panel, and a build that stopped at the warning is
 * retried on the next activation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;


using BombsParty.SaveData;

public class TreasureBoxPage : MonoBehaviour, MainPageInterface {
    [SerializeField]
    private int _heightSpan = 0;
    [SerializeField]
    private TreasureBoxPanel _panelBase = null;
    [SerializeField]
    private RectTransform _listContent = null;
    [SerializeField]
    private TreasureBoxPanelExtra _panelFailedBox = null;
    [SerializeField]
    private RectTransform _warningPanel = null;
    [SerializeField]
    private Text _warningText = null;

    bool _initialized = false;
    TimeScheduler _timeScheduler = new TimeScheduler();

    List<TreasureBoxPanel> _panelList = new List<TreasureBoxPanel>();
    public List<TreasureBoxPanel> panelList { get { return _panelList; } }

    void Start() {
        _panelBase.gameObject.SetActive(false);
        _timeScheduler.SetUpdatePerSecond(UpdatePerSecond);
        _timeScheduler.Start();
    }

    void Update() {
        _timeScheduler.Update();
    }

    public IEnumerator SwitchToActive() {
        if (!_initialized) {
            // The whole list build is awaited before the warning state is checked.
            yield return UpdateListView();
            // 通信できずに一覧を作れなかったときは、次に開いたときに作り直す
            _initialized = !_warningPanel.gameObject.activeSelf;
        }
    }
    
    void UpdatePerSecond() {
        foreach (var p in _panelList) {
            p.CheckUpdate();
        }
    }

    IEnumerator UpdateListView() {
        // Old panels are destroyed and the list cleared first, so a rebuild doesn't duplicate
        // panels.
        foreach (var panel in _panelList) {
            Destroy(panel.gameObject);
        }
        _panelList.Clear();

        PTreasureBox[] boxes = MgrTreasureBox.GetArrayExtra();
        for (int i = 0 ; i < boxes.Length; ++i) {
            var data = boxes[i];
            if (data.treasureBoxId == DummyMTreasureBox.MISSION_FAILED_BOX_ID) {
                _panelFailedBox.SetTreasureBox(data);
            } else {
                if (data.stateIndex == PTreasureBox.StateIndex.PENDING) {
                    MgrTreasureBox.StartOpenAction(data);
                }
                if (data.stateIndex == PTreasureBox.StateIndex.FINISHED) {
                    PageCommonFunc.OpenTreasureBox(data);
                }
            }
        }
        if (!TimeFunc.IsEnable && !TutorialLockHelper.Locked(TutorialLock.CONTAINER_UNLOCK)) {
            _warningPanel.gameObject.SetActive(true);
            _warningText.text = "コンテナを開錠するためには\nネットワークへの接続が必要です";
            yield break;
        }
        _warningPanel.gameObject.SetActive(false);
        // The hidden template panel supplies the first slot's position and the scale. Panel i sits
        // _heightSpan × i below it: with a span of 200, the third panel is 400 lower.
        Vector3 posFrom = _panelBase.transform.AsRectTransform().anchoredPosition3D;
        Vector3 localScale = _panelBase.transform.localScale;
        int heightRate = 0;
        PTreasureBox[] array = MgrTreasureBox.GetArrayCommon();
        for (int i = 0 ; i < array.Length; ++i) {
            var data = array[i];

            GameObject obj = Instantiate(_panelBase.gameObject);
            obj.SetActive(true);
            var panel = obj.GetComponent<TreasureBoxPanel>();
            panel.SetTreasureBox(data);

            _panelList.Add(panel);

            Vector3 posTo = posFrom;
            posTo.y -= _heightSpan * heightRate;
            RectTransform tr = (RectTransform)obj.transform;
            tr.SetParent(_listContent);
            tr.anchoredPosition3D = posTo;
            tr.localScale = localScale;

            heightRate++;
            // Panels are created one per frame instead of all at once.
            yield return null;
        }
    }
}
