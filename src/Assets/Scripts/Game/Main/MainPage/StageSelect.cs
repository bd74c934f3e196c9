/*
 * Builds the stage map for one stage range and plays the effects after a battle. It picks the
 * range from the saved last and highest stage, loads that range's scroller prefab, and lays out a
 * panel for each stage, with road segments between them and a current-position icon. Initialize
 * runs in Awake, so the scroller and panels exist before Start and before SwitchToActive refreshes
 * the counters, the confirm window and the guide message. When the saved battle result belongs to
 * the current panel, StageClearAnimation blocks taps, scrolling and menus until it ends, then
 * deletes that result. Prev and Next store a neighbouring stage as the last stage and reload the
 * scene, so the next Initialize shows the adjacent range.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class StageSelect : MonoBehaviour, MainPageInterface {

    [SerializeField]
    private RectTransform _viewPortLayer = null;
    [SerializeField]
    private StageConfirmWindow _confirmWindow = null;
    [SerializeField]
    private GameObject _stagePanelBase = null;
    [SerializeField]
    private GameObject _curPosIcon = null;
    [SerializeField]
    private BonusAliceIcon _aliceIcon = null;
    [SerializeField]
    private GameObject _roadImage = null;
    [SerializeField]
    private Text _coinNum = null;
    [SerializeField]
    private Text _stoneNum = null;
    [SerializeField]
    private GuideMessage _guideMessage = null;
    [SerializeField]
    private Button _buttonPrev = null;
    [SerializeField]
    private Button _buttonNext = null;
    [SerializeField]
    private Text _heartNum = null;

    public StageConfirmWindow confirmWindow { get { return _confirmWindow; } }

    /// <summary>
    /// Assigned only by LoadStageScroller during Initialize; panels go under its stagePoints and
    /// roads under its loadPoints.
    /// </summary>
    private StageScroller _scroller = null;
    private StageListDefine _stageListDefine = null;
    /// <summary>
    /// Panel of the stage shown as current, or null when that stage is outside this range; each
    /// activation passes it to the bonus icon check.
    /// </summary>
    private StagePanel _lastPanel = null;

    public StageScroller scroller { get { return _scroller; } }

    /// <summary>
    /// The confirm window and guide message are hidden first, so they start closed whatever state
    /// the scene saved them in.
    /// </summary>
    void Awake() {
        _confirmWindow.gameObject.SetActive(false);
        _guideMessage.gameObject.SetActive(false);
        Initialize();
    }

    void Start() {
        StartCoroutine(StartActionCoroutine());
    }

    /// <summary>
    /// UpdateObjectHandler is deferred until a frame has passed, rather than running inside Start,
    /// after Initialize built everything in Awake.
    /// </summary>
    private IEnumerator StartActionCoroutine() {
        yield return null;
        _scroller.UpdateObjectHandler();
        yield return null;
    }
    /// <summary>
    /// The guide opens with the current setting, or closes when GuideMessageSetting.Get returns
    /// null.
    /// </summary>
    void StartGuideMessage() {
        GuideMessageSetting setting = GuideMessageSetting.Get();
        if (setting != null) {
            _guideMessage.Open(setting);
        } else {
            _guideMessage.Close();
        }
    }

    /// <summary>
    /// Runs when this page becomes active again: the counters and any open confirm window are
    /// redrawn, since the values may have changed while another page was shown.
    /// </summary>
    public IEnumerator SwitchToActive() {
        UpdateItemNum();
        if (_confirmWindow.isOpen) {
            _confirmWindow.UpdateView();
        }
        _aliceIcon.CheckDisplay(_lastPanel);
        StartGuideMessage();
        yield return null;
    }

    public void UpdateItemNum() {
        // "#,##0" adds group separators, so 12345 shows as "12,345" and 0 shows as "0".
        _coinNum.text = string.Format("{0:#,##0}", MgrPersonalItem.coinNum);
        _stoneNum.text = string.Format("{0:#,##0}", MgrPersonalItem.stoneNum);
    }

    /// <summary>
    /// Cleared while StageClearAnimation runs; OnTapPanel ignores taps until it is set again.
    /// </summary>
    private bool _isStageSelectEnable = true;
    public bool isStageSelectEnable { get { return _isStageSelectEnable; } }

    /// <summary>
    /// SetParent keeps the world position, so the anchored position and scale are reset to put the
    /// scroller at the viewport origin at unit scale.
    /// </summary>
    private void LoadStageScroller(StageListDefine stageListDefine) {
        GameObject prefab = Resources.Load<GameObject>(stageListDefine.prefabName);
        GameObject obj = Instantiate(prefab);
        RectTransform tr = (RectTransform)obj.transform;
        tr.SetParent(_viewPortLayer);
        tr.anchoredPosition3D = Vector3.zero;
        tr.localScale = Vector3.one;
        _scroller = obj.GetComponent<StageScroller>();
        _confirmWindow.SetStageScroller(_scroller);
    }
    
    private void Initialize() {

        // ステージリストをロード
        var userData = MgrUserData.Get();
        // A max stage that can't be resolved counts as index 0, so only stage 1 is open.
        StageFileInfo lastStageInfo = StageInfoFunc.GetStageFileInfo(userData.lastStageId);
        StageFileInfo maxStageInfo = StageInfoFunc.GetStageFileInfo(userData.maxStageId);
        int maxStageIndex = maxStageInfo == null ? 0 : maxStageInfo.stageIndex;
        // nextNewIndex is the first stage not yet cleared, capped at the last stage: with 12
        // cleared and 40 stages it is 13; with all 40 cleared it stays 40.
        int nextNewIndex = Mathf.Min(maxStageIndex + 1, StageListDefine.GetMaxStageIndex());

        // 現在表示するステージリストを選択する
        int defaultIndex = lastStageInfo == null ? maxStageIndex : lastStageInfo.stageIndex;

        _stageListDefine = StageListDefine.Get(defaultIndex);
        // Covers a player who just cleared the last stage of a range when the newly opened stage
        // starts the next range. Example: range 1–10, default 10, 10 cleared, nextNewIndex 11; the
        // latest-stage result switches to the range starting at 11, so the unlock effect plays
        // there.
        if (_stageListDefine != null && _stageListDefine.stageIndexTo == defaultIndex && defaultIndex + 1 == nextNewIndex) {
            var lastBattleResult = BombsParty.TempData.TempDataFunc.LoadData<BombsParty.TempData.TempBattleResult>();
            if (lastBattleResult != null && lastBattleResult.isLatestStage) {
                StageListDefine lastListDefine = StageListDefine.Get(nextNewIndex);
                if (lastListDefine != null) {
                    _stageListDefine = lastListDefine;
                    defaultIndex = lastListDefine.stageIndexFrom;
                }
            }
        }
        // When no range contains defaultIndex, the range holding the highest stage index is used.
        if (_stageListDefine == null) {
            defaultIndex = StageListDefine.GetMaxStageIndex();
            _stageListDefine = StageListDefine.Get(defaultIndex);
        }
        // Without any range nothing can be built, so a fatal error is raised and the rest of
        // Initialize is skipped.
        if (_stageListDefine == null) {
            DialogFunc.AddErrorFatal();
            return;
        }

        LoadStageScroller(_stageListDefine);

        // ボタン状態更新
        _buttonPrev.gameObject.SetActive(_stageListDefine.stageIndexFrom > 1);
        _buttonNext.gameObject.SetActive(_stageListDefine.stageIndexTo < nextNewIndex);

        StageFileInfo[] stageInfoArray = StageInfoFunc.GetStageFileInfoList();

        GameObject basePrefab = _stagePanelBase;
        List<Vector3> posList = new List<Vector3>();
        // The prefab's stagePoints children only mark layout positions: their anchored positions
        // are recorded and the markers destroyed, so the real panels can take their place.
        foreach (Transform t in _scroller.stagePoints.transform) {
            posList.Add(((RectTransform)t).anchoredPosition3D);
            Destroy(t.gameObject);
        }
        // posDiff is the height of one pass through the template points plus a 150-unit gap; this
        // needs at least one template point.
        float posDiff = posList[posList.Count - 1].y - posList[0].y + 150;

        // Maps the n-th panel in this range to a template point, repeating the pattern upward.
        // With 5 points and posDiff 800, i = 7 gives point 2 raised by 800.
        System.Func<int, Vector3> calc = (i) => {
            int cycle = i / posList.Count;
            Vector3 v = posList[(i % posList.Count)];
            v.y += cycle * posDiff;
            return v;
        };

        // Hearts earned out of 3 per cleared stage, zero-padded: 25 earned with 12 cleared shows
        // "025/036".
        _heartNum.text = string.Format("{0:000}/{1:000}", StageInfoFunc.GetTotalRankHeart(), maxStageIndex * 3);

        // Set once an uncleared stage with a lock record is found, so only that stage receives its
        // lock.
        bool findMaxStage = false;
        StagePanel curPanel = null;
        StagePanel nextPanel = null;
        StagePanel maxPanel = null;
        float maxPanelPosY = 0;
        int index = -1;
        // Stages outside the range are skipped before index is advanced, so in-range stages take
        // consecutive layout slots.
        foreach (var item in stageInfoArray) {
            int stageIndex = item.stageIndex;
            if (stageIndex < _stageListDefine.stageIndexFrom) {
                continue;
            }
            if (stageIndex > _stageListDefine.stageIndexTo) {
                continue;
            }
            index += 1;
            // With 12 cleared: stage 12 is open and cleared, 13 is open but not cleared, and 14 is
            // neither.
            bool isOpen = nextNewIndex >= stageIndex;
            bool isCleared = maxStageIndex >= stageIndex;

            Vector3 pos = calc(index);
            // A road links each panel to the previous one, leaving 70 units free at each end. It
            // is made only when the centres are more than 140 apart, and its width is the distance
            // minus 140: (0,0) to (300,0) gives 160.
            if (index > 0) {
                float w = 70;
                Vector3 a = calc(index - 1);
                Vector3 b = pos;
                float distance = (b - a).magnitude;
                if (distance > w * 2) {
                    // Vector2.Angle has no sign, so it is negated when the road runs downward.
                    float angle = Vector2.Angle(Vector2.right, b - a);
                    if (pos.y < a.y) {
                        angle *= -1;
                    }
                    GameObject roadObj = Instantiate(_roadImage);
                    RectTransform tr = (RectTransform)roadObj.transform;
                    tr.SetParent(_scroller.loadPoints);
                    tr.anchoredPosition3D = (a + b) * 0.5f;
                    tr.localScale = _roadImage.transform.localScale;
                    tr.localRotation = Quaternion.Euler(0, 0, angle);
                    Vector2 sz = tr.sizeDelta;
                    sz.x = distance - w * 2;
                    tr.sizeDelta = sz;
                    if (!isOpen) {
                        roadObj.GetComponent<Image>().color = Color.gray;
                    }
                    // Roads start inactive, like the panels below.
                    roadObj.SetActive(false);
                }
            }
            GameObject prefab = Instantiate(basePrefab);
            RectTransform panelObj = (RectTransform)prefab.transform;
            panelObj.SetParent(_scroller.stagePoints.transform);
            panelObj.localScale = basePrefab.transform.localScale;
            panelObj.anchoredPosition3D = pos;
            StagePanel panel = prefab.GetComponent<StagePanel>();
            // Records the current panel, the stage after it (used to face the icon), and the first
            // uncleared stage, which StageClearAnimation receives as nextPanel.
            if (defaultIndex == item.stageIndex) {
                curPanel = panel;
            }
            if (defaultIndex + 1 == item.stageIndex) {
                nextPanel = panel;
            }
            if (nextNewIndex == item.stageIndex) {
                maxPanel = panel;
            }
            MStageLock mstageLock = null;
            if (!findMaxStage && !isCleared) {
                mstageLock = MasterData.GetMStageLock(item.stageId);
                if (mstageLock != null) {
                    findMaxStage = true;
                }
            }
            panel.SetStageInfo(item, isOpen, isCleared, mstageLock);
            panel.gameObject.SetActive(false);
            maxPanelPosY = Mathf.Max(maxPanelPosY, panelObj.anchoredPosition.y);
        }
        // Content height is the highest panel's y plus a 1000-unit margin.
        maxPanelPosY += 1000;
        _scroller.SetHeight(maxPanelPosY);
        _scroller.SetMaxStagePanel(maxPanel);
        // The icon sits on the current panel, drawn above the panels, and is mirrored when the
        // next stage lies to its left. Without a current panel it is still moved into the content
        // but hidden.
        if (curPanel != null) {
            _scroller.SetCurrentStagePanel(curPanel);
            // CurrentPosIcon
            RectTransform icon = (RectTransform)_curPosIcon.transform;
            icon.SetParent(_scroller.contentTransform);
            icon.anchoredPosition = curPanel.rectTransform.anchoredPosition;
            icon.SetAsLastSibling();

            if (nextPanel != null) {
                float x0 = curPanel.rectTransform.anchoredPosition.x;
                float x1 = nextPanel.rectTransform.anchoredPosition.x;
                if (x1 < x0) {
                    var s = _curPosIcon.transform.localScale;
                    s.x = -s.x;
                    _curPosIcon.transform.localScale = s;
                }
            }
        } else {
            _curPosIcon.transform.SetParent(_scroller.contentTransform);
            _curPosIcon.gameObject.SetActive(false);
        }
        // The result is deleted after the animation when it names the current stage, and deleted
        // at once otherwise, so the effect plays only on the first load after a battle.
        BombsParty.TempData.TempBattleResult lastResult = BombsParty.TempData.TempDataFunc.LoadData<BombsParty.TempData.TempBattleResult>();
        if (lastResult != null) {
            System.Action callback = () => {
                BombsParty.TempData.TempDataFunc.DeleteData(lastResult);
            };
            if (curPanel != null && lastResult.stageId == curPanel.stageId) {
                StartCoroutine(StageClearAnimation(lastResult, curPanel, maxPanel, callback));
            } else {
                callback();
            }
        }
        // とりあえずこのタイミングで
        _lastPanel = curPanel;
    }

    /// <summary>
    /// nextPanel receives the first uncleared stage's panel. Rank-up effects run first, then the
    /// unlock effect when the battle was on the latest stage; input, scrolling and menus stay
    /// blocked until one of the two branches below restores them.
    /// </summary>
    IEnumerator StageClearAnimation(BombsParty.TempData.TempBattleResult lastResult, StagePanel lastPanel, StagePanel nextPanel,System.Action callback) {
        const float EFFECT_DEPTH = -11.0f;
        _isStageSelectEnable = false;
        _scroller.SetEnableScroll(false);
        PageSelecter.GetInstance().DisableMenus();

        // The newly opened panel is disabled until its unlock effect plays.
        if (lastResult.isLatestStage && nextPanel != null) {
            nextPanel.SetEnable(false);
            _scroller.SetEnableScroll(false);
        }

        if (lastResult.lastRank != lastResult.rank) {
            ScoreRank lastRank = lastResult.lastRank;
            ScoreRank resultRank = lastResult.rank;
            lastPanel.Show();
            lastPanel.UpdateScoreRank(lastRank);
            yield return new WaitForSeconds(0.8f);
            // The climb starts one rank above the old rank but never below B, so ranks under B get
            // no step of their own; each step shows fireworks, updates the panel and plays a
            // sound.
            ScoreRank startRank = (ScoreRank)Mathf.Max((int)lastRank + 1, (int)ScoreRank.B);
            for (var rank = startRank; rank <= resultRank; rank++) {
                var rankImage = lastPanel.GetScoreRankImage(rank);
                if (rankImage != null) {
                    var pos = TransformCalc.CalcTargetDepthPosition(rankImage.transform.position, EFFECT_DEPTH);
                    EffectMakeFunc.AddParticleEffect("Particle/MiniHanabiForStageSelect", pos);
                }
                yield return new WaitForSeconds(0.05f);
                lastPanel.UpdateScoreRank(rank);
                SeDefine.STAGE_RANK_UP.Play();
                yield return new WaitForSeconds(0.4f);
            }
        }
        // Unlock effect, skipped when the next stage is still held by an unopened lock record.
        if (lastResult.isLatestStage && nextPanel != null) {
            yield return new WaitForSeconds(0.3f);
            var mLock = MasterData.GetMStageLock(nextPanel.fileInfo.stageId);
            bool isLocked = mLock != null && !mLock.IsOpen();
            // 最後のステージでは次のパネルが今いるパネルなので動かない
            if (!isLocked && nextPanel != lastPanel) {
                Vector3 posFrom = _curPosIcon.transform.AsRectTransform().anchoredPosition;
                Vector3 posTo = nextPanel.rectTransform.anchoredPosition;
                Vector3 posDiff = posTo - posFrom;
                // The icon first backs off 4 units away from its target, then eases onto the next
                // panel over 1 s; the 1.1 s wait covers both moves.
                EaseOut.Animate(_curPosIcon, MoveTo.Create(0.1f, posFrom - posDiff / posDiff.magnitude * 4.0f));
                EaseInOut.Animate(_curPosIcon, MoveTo.Create(1.0f, posTo));
                yield return new WaitForSeconds(1.1f);
            }
            {
                var pos = TransformCalc.CalcTargetDepthPosition(nextPanel.transform.position, EFFECT_DEPTH);
                EffectMakeFunc.AddParticleEffect("Particle/MiniHanabiForStageSelect", pos);
                SeDefine.NEW_STAGE.Play();
            }
            yield return new WaitForSeconds(0.05f);
            _scroller.SetEnableScroll(true);
            nextPanel.SetEnable(true);
            yield return new WaitForSeconds(0.8f);
            _isStageSelectEnable = true;
            _scroller.SetEnableScroll(true);
            PageSelecter.GetInstance().EnableMenus();

            // 次ステージ用の会話があるか
            bool hasNextTalkFile = TalkFunc.CheckExistTalkFile(lastPanel.fileInfo, TalkFunc.TalkTiming.NEXT);
            if (hasNextTalkFile) {
                TalkWindow window = TalkFunc.CheckStartTalk(lastPanel.fileInfo, TalkFunc.TalkTiming.NEXT, true, null);
                // Unity's null comparison becomes true once the talk window object is destroyed,
                // so this waits until the talk has closed.
                yield return new WaitWhile(() => { return window != null; });
                // チュートリアル導線
                TutorialFunc.CheckStartTutorialTalk();
            } else if (!MainCanvas.IsActive) {
                OnTapPanel(nextPanel);
            }
            // The new stage is saved as the last stage, so the next scene load centres on it.
            MgrUserData.UpdateLastStageId(nextPanel.stageId);
        } else {
            _isStageSelectEnable = true;
            _scroller.SetEnableScroll(true);
            PageSelecter.GetInstance().EnableMenus();
        }
        if (callback != null) {
            callback();
        }
    }

    public void OnTapPanel(StagePanel panel) {
        // ボタンを押したときのSE表現はポインターのイベントでボタンに対して付けてある
        if (_isStageSelectEnable && !_confirmWindow.gameObject.activeSelf) {
            _confirmWindow.gameObject.SetActive(true);
            _confirmWindow.Open(panel.fileInfo);
            SeDefine.BUTTON_SELECT.Play();
        }
    }

    /// <summary>
    /// Ignored while a scene load is in progress, and does nothing past the last stage. Initialize
    /// chooses the range from the saved stage after the reload.
    /// </summary>
    public void OnButtonNext() {
        if (SceneLoader.isLoading) {
            return;
        }
        StageFileInfo fileInfo = StageInfoFunc.GetStageFileInfo(_stageListDefine.stageIndexTo + 1);
        if (fileInfo != null) {
            SeDefine.BUTTON_OK.Play();
            MgrUserData.UpdateLastStageId(fileInfo.stageId);
            SceneLoader.ToStageSelect();
        }
    }

    public void OnButtonPrev() {
        if (SceneLoader.isLoading) {
            return;
        }
        StageFileInfo fileInfo = StageInfoFunc.GetStageFileInfo(_stageListDefine.stageIndexFrom - 1);
        if (fileInfo != null) {
            SeDefine.BUTTON_OK.Play();
            MgrUserData.UpdateLastStageId(fileInfo.stageId);
            SceneLoader.ToStageSelect();
        }
    }

    /// <summary>
    /// User data is read again, and the panel returned is for maxStageIndex + 1 without the cap
    /// used in Initialize; the result is null when that stage isn't in this range.
    /// </summary>
    public StagePanel GetLatestPanel() {
        var userData = MgrUserData.Get();
        StageFileInfo maxStageInfo = StageInfoFunc.GetStageFileInfo(userData.maxStageId);
        int maxStageIndex = maxStageInfo == null ? 0 : maxStageInfo.stageIndex;
        int nextMaxStageIndex = maxStageIndex + 1;
        return GetPanel(nextMaxStageIndex);
    }

    /// <summary>
    /// Linear search over stagePoints children; children without a StagePanel are skipped.
    /// </summary>
    public StagePanel GetPanel(int stageIndex) {
        foreach (Transform t in _scroller.stagePoints.transform) {
            var panel = t.GetComponent<StagePanel>();
            if (panel != null && panel.stageIndex == stageIndex) {
                return panel;
            }
        }
        return null;
    }
}
