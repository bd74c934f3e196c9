/*
 * Plays a scripted conversation scene. InitTalkData supplies the lines, and each frame Update
 * walks them through ReadNextLine. Bracketed command lines go through ReadScriptCode's chain of
 * Check handlers, and consecutive plain lines are merged into one message window. Handlers pause
 * reading by setting a timer or a polling function through SetActionWait or SetGameActionWait, and
 * CheckActionWait holds Update until those finish and a tap clears _waiting. A choice block is cut
 * into per-branch line lists that ReadNextLine serves ahead of the main lines once DoSelect picks
 * one. When the lines run out, ExitTalk runs the callback once and may destroy the object.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TalkWindow : MonoBehaviour, IPointerClickHandler
{
    // 会話表示をスキップ
    public void DoSkip() {
        // Ends the talk at once without reading the remaining lines. ExitTalk clears the callback,
        // so a later fade-driven exit will not invoke it a second time.
        ExitTalk();
    }

    [SerializeField] Canvas _canvas;
    [SerializeField] TalkBgImage _bgImage;
    [SerializeField] SelectMode _selectMode;
    [SerializeField] SkipButton _skipButton;
    [SerializeField] TalkPopup _popup;
    [SerializeField] TalkHighlight _highlight;
    [SerializeField] Image _effectLayer;
    /// <summary>
    /// Pool of model slots. Awake numbers them by array order, and that number serves both as the
    /// array position and as the identity compared in SetTalkActive loops and GetActorIndex.
    /// </summary>
    [SerializeField] ActorModelBase[] _actors;
    [SerializeField] MsgWindowBase _msgWindowLeft;
    [SerializeField] MsgWindowBase _msgWindowRight;
    [SerializeField] MsgWindowBase _msgWindowShout;
    [SerializeField] RectTransform _footer;
    [SerializeField] RectTransform _header;
    [SerializeField] Image _bgNameImage;
    [SerializeField] Text _stageName;

    private string _textFileName;                   /// 会話ファイル名。
    private int _stageIndex;                        /// ステージ番号。
    private Action _callback;                       /// 会話終了後のコールバック。
    private bool _destroyOnExit;                    /// 会話終了後にこのオブジェクトを破棄するか。
    /// <summary>
    /// Starts true so that CheckActionWait makes Update return early until InitTalkData clears it.
    /// Without that, Update would read from _lines before any list is set.
    /// </summary>
    private bool _waiting = true;                   /// メッセージ送りの待ち状態か。
    private bool _selectWaiting;                    /// 選択肢の完了待ち。
    /// <summary>
    /// Seconds left to wait. It is counted down by frame time in CheckActionWait, and no line is
    /// read while it is positive.
    /// </summary>
    private float _actionWaitingTime;               /// 会話演出の完了待ち。
    /// <summary>
    /// Polled every frame. Reading stays paused while it returns true, and it is cleared once it
    /// returns false.
    /// </summary>
    private Func<bool> _actionWaitFunc;              /// 会話演出関数完了待ち。
    private List<string> _lines;                    /// 読み込んだ全行。
    private int _readIndex;                         /// 次に読み込む行。
    private int _selectIndex;                       /// 選択肢で選んだ番号。
    private int _selectReadIndex;                   /// 次の選択肢で読み込む行。
    /// <summary>
    /// Stays non-null after a choice block. ReadNextLine keeps trying the chosen branch first and
    /// falls back to _lines once _selectReadIndex passes the branch's end. A later choice block
    /// replaces it and resets both indices.
    /// </summary>
    private List<string>[] _selectLines;            /// 選択肢別の会話ライン。
    private int _actorNum;                          /// 登場中の人数。
    private int _actorIndex;                        /// 現在のモデルのインデックス
    private MsgWindowBase _currentWindow;           /// 現在のメッセージウインドウ
    private MsgWindowBase[] _msgWindows;
    /// <summary>
    /// Incremented by DisplayMsgWindow. CheckAddActorScript passes whether it is still zero to
    /// Appear, so an entrance before any message has been shown can be told apart.
    /// </summary>
    private int _msgCount;                          /// 一文を表示した回数。

    public static TalkWindow GetInstance() {
        // Returns null when no object carries the tag.
        GameObject obj = GameObject.FindGameObjectWithTag(TagName.TalkWindow.ToString());
        return obj == null ? null : obj.GetComponent<TalkWindow>();
    }

    public void InitTalkData(string textFileName, int stageIndex, List<string> lines, bool destroyOnExit, Action callback) {
        _textFileName = textFileName;
        _stageIndex = stageIndex;
        _destroyOnExit = destroyOnExit;
        _callback = callback;
        _waiting = false;
        _readIndex = 0;
        _lines = lines;
    }

    void Awake() {
        // 幕を引く
        CameraFade.StartAlphaFade(Color.black, true, 0.5f, 0f);
        // カメラを設定する
        _canvas.worldCamera = Camera.main;
        _canvas.planeDistance = 4f;
        // キャラクターにインデックスをセットする
        int i = 0;
        foreach (ActorModelBase model in _actors) {
            model.index = i++;
        }
        // The fixed order is left, right, shout. SetActionWait and DisplayMsgWindow iterate this
        // array to hide every window except the one in use.
        _msgWindows = new MsgWindowBase[3];
        _msgWindows[0] = _msgWindowLeft;
        _msgWindows[1] = _msgWindowRight;
        _msgWindows[2] = _msgWindowShout;
        // 吹き出しを消す
        foreach (MsgWindowBase msgWindow in _msgWindows) {
            msgWindow.gameObject.SetActive(false);
        }
        // Only the left and right windows get a text progress sound here; the shout window gets
        // none.
        _msgWindowLeft.SetTextProgressSe(SeDefine.TALK_PROGRESS);
        _msgWindowRight.SetTextProgressSe(SeDefine.TALK_PROGRESS);
        // UIの初期化
        _selectMode.gameObject.SetActive(true);
    }

    void Start() {
        _popup.gameObject.SetActive(false);
        _highlight.gameObject.SetActive(false);
        // Zero-pads to at least three digits: 7 becomes "007", while 1234 stays "1234".
        _stageName.text = string.Format("{0:000}", _stageIndex);
    }

    // 会話中の演出を進める。
    private bool CheckActionWait(float deltaTime) {
        // The checks run in order: the timer first, then the polling function, then the tap wait.
        // Example: with 0.3 left and a deltaTime of 0.5, the timer becomes -0.2 and this frame
        // still waits; the next frame falls through. Update's inner loop passes 0, so a timer set
        // by a command blocks the rest of that frame without being consumed.
        if (_actionWaitingTime > 0f) {
            _actionWaitingTime -= deltaTime;
            return true;
        }
        // 会話演出関数を実行中は進めない
        if (_actionWaitFunc != null) {
            if (_actionWaitFunc()) {
                return true;
            }
            // 演出が終了したのでゲームに戻す
            _canvas.gameObject.SetActive(true);
            _actionWaitFunc = null;
        }
        // メッセージ送りの場合は進めない
        if (_waiting) {
            return true;
        }
        return false;
    }

    // 会話スクリプトの行として認められるかをチェックする。
    private bool IsScriptLine(string line) {
        // Only the opening full-width bracket is tested here. ReadScriptLine additionally requires
        // the whole line to be enclosed.
        return line.StartsWith("［");
    }

    void Update() {
        // 会話中の演出を進める
        if (CheckActionWait(Time.deltaTime)) {
            return;
        }
        // 次の行を読む
        while (ReadNextLine(false) != null) {
            // 会話中の演出を進める
            if (CheckActionWait(0f)) {
                return;
            }
            // 次の行を読む
            string line = ReadNextLine(true);
            if (line == null) {
                break;
            }
            // 空の行は無視する
            if (line.Length == 0) {
                continue;
            }
            if (IsScriptLine(line)) {
                // コマンドであれば処理を実行する
                string[] commands = ReadScriptLine(line);
                ReadScriptCode(commands);
            } else {
                // 会話内容であればメッセージウインドウに表示する
                string text = line;
                // 次の会話行が続いていた場合は改行して、1つのウインドウにまとめる
                string nextLine = ReadNextLine(false);
                // Example: the lines "Hi", "there", "", "Bye" produce one window showing
                // "Hi\nthere". The empty line stops merging, and "Bye" appears in a separate
                // window after the next tap. A command line also stops merging and is left unread.
                while (true) {
                    if (nextLine == null || nextLine.Length == 0) {
                        break;
                    }
                    // 会話スクリプトは認めない
                    if (IsScriptLine(nextLine)) {
                        break;
                    }
                    // 読み捨てる
                    text += "\n" + nextLine;
                    // Consumes the peeked line now that it has been appended.
                    ReadNextLine(true);
                    nextLine = ReadNextLine(false);
                }
                DisplayMsgWindow(text);
                _waiting = true;
                // Uses break rather than return so the end check below still runs; it cannot fire
                // here, though, because _waiting was just set.
                break;
            }
        }
        // 会話が終了した場合は、ウインドウの表示が終わるのを待ってから抜けるようにする
        if (!_waiting && ReadNextLine(false) == null) {
            _actionWaitingTime = 10000f;
            if (TalkFunc.IsBattleTalk(_textFileName)) {
                ExitTalk();
            } else {
                CameraFade.StartAlphaFade(Color.black, false, 1.5f, 0f, ExitTalk);
            }
        }
    }    

    // 会話を終了する。
    private void ExitTalk() {
        // コールバックを優先して呼ぶ
        if (_callback != null) {
            // Runs before any destroy and is cleared afterward, so it fires at most once even if
            // both DoSkip and the fade callback reach here.
            _callback();
            _callback = null;
        }
        // 会話パネルごと消す
        if (_destroyOnExit) {
            Destroy(gameObject);
        }
    }
    
    // 次の会話行を読む。
    // 選択中はその選択肢の次の会話行を返す。
    // 終端に達していたらnullを返す。
    // 改行を含み得る。
    private string ReadNextLine(bool goAhead) {
        // 選択肢の会話行を読む
        if (_selectLines != null) {
            // Example: a chosen branch holding 2 lines with _selectReadIndex at 2 falls through to
            // _lines[_readIndex]. With goAhead false, neither index moves, so the call is a peek.
            List<string> selectLines = _selectLines[_selectIndex];
            if (_selectReadIndex < selectLines.Count) {
                string line = selectLines[_selectReadIndex];
                if (goAhead) {
                    _selectReadIndex++;
                }
                return line;
            }
        }
        // 全体の会話の終端の時は次の会話行を読まない
        if (_lines.Count <= _readIndex) {
            return null;
        }
        // 全体の会話行を読む
        string text = _lines[_readIndex];
        if (goAhead) {
            _readIndex++;
        }
        return text;
    }
    
    // 会話スクリプトを読む。
    private void ReadScriptCode(string[] command) {
        // 選択肢での分岐
        if (CheckSelectModeScript(command)) {
            // The first handler that returns true consumes the command, so the order matters.
            // Every keyword handler comes before CheckChangeActorScript, which takes cmd[0] as an
            // actor name with no keyword.
            return;
        }
        // プロローグの分岐。
        if (CheckPrologueModeScript(command)) {
            return;
        }
        // 背景を表示する
        if (CheckBgChangeScript(command)) {
            return;
        }
        // キャラクターを登場させる
        if (CheckAddActorScript(command)) {
            return;
        }
        // キャラクターを退場させる
        if (CheckRemoveActorScript(command)) {
            return;
        }
        // 注目画像を設定する
        if (CheckHighlight(command)) {
            return;
        }
        // ポップアップを表示する
        if (CheckPopup(command)) {
            return;
        }
        // 画面演出
        if (CheckScreenEffect(command)) {
            return;
        }
        // ゲーム演出の処理待ち
        if (CheckGameActionWait(command)) {
            return;
        }
        // 会話の設定
        if (CheckTalkSetting(command)) {
            return;
        }
        // バトルの設定
        if (CheckBattleSetting(command)) {
            return;
        }
        // 操作ガイド
        if (CheckMotionGuide(command)) {
            return;
        }
        // 名称変更
        if (CheckChangeName(command)) {
            return;
        }
        // ステージBGM変更
        if (CheckChangeBgm(command)) {
            return;
        }
        // サウンド再生
        if (CheckSoundSe(command)) {
            return;
        }
        // キャラクターの表情、位置などを変更する
        if (CheckChangeActorScript(command)) {
            // Any command that matches no keyword ends up here. If its first token is not an
            // actor, ReadActorScriptInfo shows an ActorNotFound debug dialog, and the line is
            // still consumed.
            return;
        }
    }

    // 選択肢の開始位置を探す。
    private bool CheckSelectModeScript(string[] cmd) {
        // Reads straight from _lines through the end marker or the end of the list, bypassing
        // ReadNextLine. Lines before the first option are dropped. Example: option A, x, option B,
        // y, z gives messages [A, B] and branches [[x], [y, z]].
        if (!cmd[0].Equals("選択肢")) {
            return false;
        }
        // 選択内容を終端まで読む。
        _selectIndex = 0;
        _selectReadIndex = 0;
        List<string> messages = new List<string>();
        List<List<string>> branchLine = new List<List<string>>();
        List<string> currentBranch = null;
        while (_lines.Count > _readIndex) {
            string line = _lines[_readIndex++];
            // 選択肢の終端文
            if (line.Equals("［／選択肢］")) {
                break;
            }
            // 選択肢の枝分かれ
            Match match = Regex.Match(line, "^［選択：([^：]+)］$");
            if (match.Success) {
                messages.Add(match.Groups[1].Value);
                if (currentBranch != null) {
                    branchLine.Add(currentBranch);
                }
                currentBranch = new List<string>();
            } else if (currentBranch != null) {
                currentBranch.Add(line);
            }
        }
        if (currentBranch != null) {
            branchLine.Add(currentBranch);
        }
        _selectLines = branchLine.ToArray();
        // Setting both flags blocks taps and blocks Update until DoSelect clears them.
        _selectMode.SetSelectList(this, messages);
        _selectWaiting = true;
        _waiting = true;
        return true;
    }

    // プロローグの分岐。
    private bool CheckPrologueModeScript(string[] cmd) {
        if (!cmd[0].Equals("プロローグ")) {
            return false;
        }
        // プロローグ内容を終端まで読む。
        List<string> lines = new List<string>();
        while (_lines.Count > _readIndex) {
            // Collects every line up to the prologue end marker; the marker itself is consumed but
            // not kept.
            string line = _lines[_readIndex++];
            // プロローグの終端文
            if (line.Equals("［／プロローグ］")) {
                break;
            }
            lines.Add(line);
        }

        // このシーンを止めて、プロローグを開始する
        this.gameObject.SetActive(false);
        // Deactivating this object stops Update until the prologue's callback reactivates it.
        // SetActionWait then adds a short pause and hides all message windows.
        PrologueWindow.Show(lines,
                            delegate {
                            this.gameObject.SetActive(true);
                            });
        // プロローグを表示し終わったら、ゲームに戻る
        SetActionWait(0.1f);
        return true;
    }
    
    // ユーザーが選択肢を選んだときに、選択に処理を移動する。
    public void DoSelect(int index) {
        // State changes only in the animation's callback, so reading resumes into branch index
        // only after the animation finishes. The index must be within the _selectLines built by
        // CheckSelectModeScript.
        _selectMode.StartSelectAnimation(index, () => {
            _selectIndex = index;
            _waiting = false;
            _selectWaiting = false;
        });
    }
    
    // モデルの会話スクリプトを解析する。
    // キャラクター名がひとつ、表情、位置に関するコマンドがいくつか入る。
    // キャラクター名は　サプ通信：命令　のような形になっている可能性がある。
    private ActorScriptInfo ReadActorScriptInfo(string[] cmd, int startIndex) {
        // cmd[startIndex] must exist. Each later token is tested in order: model switch, window
        // switch, feeling, position, exit type. The first match wins, and a token matching none
        // produces a debug dialog. A null return is treated by every caller as a handled command.
        string actorName = cmd[startIndex];
        // コマンドの中心となるキャラクターの情報を取得する
        ActorSettingMap.ActorSetting actorSetting = ActorSettingMap.GetActorSetting(actorName);
        if (actorSetting == null) {
            DialogFunc.AddDebugDialog("ActorNotFound:" + actorName);
            return null;
        }
        // キャラクター情報を登録する
        ActorScriptInfo scriptInfo = new ActorScriptInfo();
        scriptInfo.actorSetting = actorSetting;
        scriptInfo.actorNameDisplay = actorName;
        // デフォルトのメッセージウインドウを決める
        scriptInfo.modelType = typeof(ActorModel);
        scriptInfo.msgWindowType = typeof(MsgWindow);
        for (int i = startIndex + 1; i < cmd.Length; i++) {
            string commandText = cmd[i];
            // モデルを切り替える
            if (commandText.Equals("通信")) {
                scriptInfo.modelType = typeof(ActorModelCall);
                continue;
            }
            // メッセージウインドウを切り替える
            if (commandText.Equals("叫び")) {
                scriptInfo.msgWindowType = typeof(MsgWindowShout);
                continue;
            }
            // 表情の変更であれば処理する
            string feeling = ActorSettingMap.GetFeelingName(actorName, commandText);
            if (feeling != null) {
                scriptInfo.feeling = feeling;
                continue;
            }
            // 立ち位置の変更であれば処理する
            if (ActorPositionMap.HasKey(commandText)) {
                scriptInfo.changePosition = true;
                scriptInfo.position = ActorPositionMap.Get(commandText);
                continue;
            }
            // キャラクターの退場方法を変わるかもしれないので備えておく
            ActorExitAction.ExitType exitType = ActorExitAction.Get(commandText);
            // A token whose exit type maps to NORMAL is reported as unknown, like any other
            // unmatched token.
            if (exitType != ActorExitAction.ExitType.NORMAL) {
                scriptInfo.exitType = exitType;
                continue;
            }
            DialogFunc.AddDebugDialog("不明なコマンドです:" + commandText);
        }
        return scriptInfo;
    }
    
    // キャラクターを登場させる
    private bool CheckAddActorScript(string[] cmd) {
        // 以下の形式
        // ［登場：サプ：表情りゅう］
        // ［登場：禁断バトル］
        // ［登場：せらぴこ：怪訝］
        if (!cmd[0].Equals("登場")) {
            return false;
        }
        ActorScriptInfo scriptInfo = ReadActorScriptInfo(cmd, 1);
        if (scriptInfo == null) {
            return true;
        }
        // メッセージウインドウの種類がモデルの種類と同じであるもののインデックスを探す
        int newIndex = -1;
        // Picks the first inactive slot whose exact runtime type equals modelType. If no such slot
        // is free, only an error is logged and the command is consumed without any wait.
        foreach (ActorModelBase model in _actors) {
            if (model.gameObject.activeSelf) {
                continue;
            }
            if (model.GetType() != scriptInfo.modelType) {
                continue;
            }
            newIndex = model.index;
            break;
        }
        if (newIndex < 0) {
            Debug.LogError("ActorIndexOverFlow");
            return true;
        }
        _actorIndex = newIndex;
        // 以前表示されていたモデルを非表示にする
        foreach (ActorModelBase model in _actors) {
            model.SetTalkActive(model.index == newIndex);
        }
        // キャラクターの現在情報をセットする
        string face = scriptInfo.feeling != null ? scriptInfo.feeling : "normal";
        ActorModelBase actorModel = _actors[newIndex];
        actorModel.Initialize(scriptInfo.actorNameDisplay, scriptInfo.actorSetting);
        actorModel.SetFeeling(face);
        actorModel.SetMsgWindowType(scriptInfo.msgWindowType);
        if (scriptInfo.changePosition) {
            actorModel.SetPosition(0f, scriptInfo.position);
        }
        // Whatever Appear returns becomes the wait before reading resumes, and it also hides the
        // message windows.
        SetActionWait(actorModel.Appear(_msgCount == 0));
        return true;
    }

    // キャラクターの表情や立ち位置を変更させる
    private bool CheckChangeActorScript(string[] cmd) {
        // 以下の形式
        // ［サプ：表情りゅう］
        // ［せらぴこ：移動右］
        ActorScriptInfo scriptInfo = ReadActorScriptInfo(cmd, 0);
        if (scriptInfo == null) {
            return true;
        }
        // Only active models are searched, so changing an actor who has not entered logs an error
        // and does nothing else.
        _actorIndex = GetActorIndex(scriptInfo.actorName);
        if (_actorIndex < 0) {
            Debug.LogError("ActorIndexNotFound:" + scriptInfo.actorName);
            return true;
        }
        // キャラクターの表情を変更する
        foreach (ActorModelBase model in _actors) {
            model.SetTalkActive(model.index == _actorIndex);
        }
        ActorModelBase actorModel = _actors[_actorIndex];
        actorModel.SetMsgWindowType(scriptInfo.msgWindowType);
        if (scriptInfo.feeling != null) {
            actorModel.SetFeeling(scriptInfo.feeling);
        }
        if (scriptInfo.changePosition) {
            actorModel.SetPosition(0.3f, scriptInfo.position);
        }
        // 移動中は待機する
        SetActionWait(actorModel.IsOnAnimation);
        return true;
    }
    
    // キャラクター退場させる
    private bool CheckRemoveActorScript(string[] cmd) {
        // 以下の形式
        // ［退場：サプ：唖然：下］
        if (!cmd[0].Equals("退場")) {
            return false;
        }
        ActorScriptInfo scriptInfo = ReadActorScriptInfo(cmd, 1);
        if (scriptInfo == null) {
            return true;
        }
        // Like a change command, an exit only works on an actor who is currently shown.
        _actorIndex = GetActorIndex(scriptInfo.actorName);
        if (_actorIndex < 0) {
            Debug.LogError("ActorIndexNotFound:" + scriptInfo.actorName);
            return true;
        }
        // キャラクターを退場させる
        ActorModelBase actorModel = _actors[_actorIndex];
        if (scriptInfo.feeling != null) {
            actorModel.SetFeeling(scriptInfo.feeling);
        }
        if (scriptInfo.changePosition) {
            actorModel.SetPosition(0.2f, scriptInfo.position);
        }
        // The result of Exit with the parsed exit type becomes the wait.
        SetActionWait(actorModel.Exit(scriptInfo.exitType));
        return true;
    }

    // 名称を変更する
    private bool CheckChangeName(string[] cmd) {
        // 以下の形式
        // ［名称変更：サプ：サプ通信］
        if (!cmd[0].Equals("名称変更")) {
            return false;
        }
        // コマンドの中心となるキャラクターの情報を取得する
        ActorSettingMap.ActorSetting actorSetting = ActorSettingMap.GetActorSetting(cmd[1]);
        if (actorSetting == null) {
            Debug.LogError("ActorNotFound:" + cmd[1]);
            return true;
        }
        // The search uses the setting's name, not cmd[1], so the active model is found by its
        // setting name. cmd[2] must exist, and only displayName is changed.
        _actorIndex = GetActorIndex(actorSetting.name);
        if (_actorIndex < 0) {
            Debug.LogError("ActorIndexNotFound:" + cmd[1]);
            return true;
        }
        ActorModelBase actorModel = _actors[_actorIndex];
        actorModel.displayName = cmd[2];
        return true;
    }
    
    // メッセージウインドウを表示する
    private void DisplayMsgWindow(string line) {
        // The speaker is _actorIndex, the actor touched by the last actor command; before any such
        // command it is slot 0.
        _msgCount++;
        // モデルの種類に応じたメッセージウインドウを選択する
        ActorModelBase model = _actors[_actorIndex];
        float x = ((RectTransform)model.transform).anchoredPosition.x;
        // The side follows the model's anchored x: negative picks the left window, zero or
        // positive picks the right. Example: x = -120 picks the left window. A shout window type
        // overrides either side.
        MsgWindowBase msgWindow = x < 0f ? _msgWindowLeft : _msgWindowRight;
        if (model.msgWindowType == typeof(MsgWindowShout)) {
            msgWindow = _msgWindowShout;
        }
        // ウインドウを表示する
        foreach (MsgWindowBase window in _msgWindows) {
            if (window == msgWindow) {
                window.gameObject.SetActive(true);
                window.SetText(model, line);
                _currentWindow = window;
            } else {
                window.gameObject.SetActive(false);
            }
        }
    }

    // 会話スクリプトの行を解析する。
    // マッチしなかったときはnullを返す。
    // 解析に成功すると、コマンドを配列にして返す。
    private string[] ReadScriptLine(string line) {
        // ［移動：里流："s：中央］
        Match match = Regex.Match(line, "^［([^］]+)］$");
        if (!match.Success) {
            return null;
        }
        return match.Groups[1].Value.Split('：');
    }

    // 背景を変更する。
    private bool CheckBgChangeScript(string[] cmd) {
        // 以下の形式
        // ［背景：GMアジト］
        if (!cmd[0].Equals("背景")) {
            return false;
        }
        // コマンドの中心となる背景の名称を取得する
        string spriteName = cmd[1];
        Debug.Log("BgChange:" + spriteName);
        // An unknown name changes nothing, but the command is still consumed.
        string name = BgNameMap.GetName(spriteName);
        if (name != null) {
            Sprite bgSprite = Resources.Load<Sprite>("Sprites/BgImage/" + name);
            if (bgSprite) {
                _bgImage.Change(bgSprite);
                // Reading waits while the background transition reports it is running.
                SetActionWait(delegate { return _bgImage.IsChanging(); });
            }
            Sprite bgNameSprite = Resources.Load<Sprite>("Sprites/BgImage/bgname_" + name);
            // Hides the name image when no matching sprite exists.
            _bgNameImage.gameObject.SetActive(bgNameSprite != null);
            _bgNameImage.sprite = bgNameSprite;
        }
        return true;
    }
    
    // 注目エリアを設定する。
    private bool CheckHighlight(string[] cmd) {
        // 以下の形式
        // ［ハイライト：探索結果MSP］
        // ［ハイライト：終了］
        if (!cmd[0].Equals("ハイライト")) {
            return false;
        }
        string objName = cmd[1];
        // The end form restores the background and hides the highlight, but does not reactivate
        // the actors hidden when the highlight began.
        if (objName == "終了") {
            _bgImage.gameObject.SetActive(true);
            _highlight.gameObject.SetActive(false);
            return true;
        }
        // 注目対象のゲームオブジェクトを取得する
        TalkHighlightTarget.HighlightInfo info = TalkHighlightTarget.Get(objName);
        if (info == null || info.target == null) {
            DialogFunc.AddErrorDialog("Highlight Object Not Found.\n" + objName);
            return true;
        }
        _bgImage.gameObject.SetActive(false);
        // ハイライト表示する
        _highlight.Display(_canvas, info);
        // A fixed 1-second wait. The actors stay hidden until a later actor command reactivates
        // them.
        SetActionWait(1f);
        // この間はキャラクターを表示しない
        foreach (ActorModelBase model in _actors) {
            model.SetTalkActive(false);
        }
        return true;
    }

    // ポップアップを表示する
    private bool CheckPopup(string[] cmd) {
        // 以下の形式
        // ［ポップアップ：探索結果］
        if (!cmd[0].Equals("ポップアップ")) {
            return false;
        }
        string popupName = cmd[1];
        // コマンドの中心となるポップアップの設定値を取得する
        PopupNameMap.TalkPopupSetting setting = PopupNameMap.GetPopupSetting(popupName);
        if (setting != null) {
            _popup.Open(setting);
            // Reading waits as long as the popup stays open.
            SetActionWait(delegate { return _popup.IsOpen(); });
            // この間はキャラクターを表示しない
            foreach (ActorModelBase model in _actors) {
                model.SetTalkActive(false);
            }
        }
        return true;
    }

    // ゲームの処理が完了するまで待つ
    private bool CheckGameActionWait(string[] cmd) {
        // 以下の形式
        // ［処理待ち：ひび割れアニメーション］
        // ［処理待ち：どっちでやるの］
        if (!cmd[0].Equals("処理待ち")) {
            return false;
        }
        string waitTextKey = cmd[1];
        // An unknown key is ignored, and no wait is set.
        Func<bool> waitFunc = ActionWaitMap.Get(waitTextKey);
        if (waitFunc != null) {
            SetGameActionWait(waitFunc);
        }
        return true;
    }

    // 会話シーンの背景画像に特別な演出を出す。
    // 会話シーンの背景画像を直接指定の状態に設定するので、元の状態を引き継がない。
    private bool CheckScreenEffect(string[] cmd) {
        // 以下の形式
        // ［演出：待機：1.0］
        // ［演出：ブラックアウト：1.0］        
        // ［演出：フェードイン：1.0］        
        // ［演出：待機］        
        if (!cmd[0].Equals("演出")) {
            return false;
        }
        string effType = cmd[1];
        Color startColor = Color.clear;
        Color endColor = Color.clear;
        // Default duration when no number follows. An unknown effect type leaves both colors
        // clear.
        float t = 0.5f;
        if (effType == "待機") {
            startColor = _effectLayer.color;
            endColor = _effectLayer.color;
        }
        if (effType == "ブラックアウト") {
            startColor = new Color(0f, 0f, 0f, 1f);
            endColor = new Color(0f, 0f, 0f, 0f);
        }
        if (effType == "フェードイン") {
            startColor = _effectLayer.color;
            endColor = _effectLayer.color;
            startColor.a = 0f;
        }
        // Every token from index 2 on is parsed, and the last one that parses wins. A token that
        // fails shows an error dialog and keeps the previous value.
        for (int i = 2; i < cmd.Length; i++) {
            try {
                t = float.Parse(cmd[i]);
            } catch (Exception ex) {
                DialogFunc.AddErrorDialog(ex);
            }
        }
        // With t at 0 or below, the layer is set to startColor at once. Otherwise the layer is set
        // to endColor, ColorTo.Animate receives startColor and t, and reading waits t seconds.
        // Example: the plain wait effect with 1.0 keeps the current color and simply pauses for
        // one second.
        if (t <= 0f) {
            _effectLayer.color = startColor;
        } else {
            _effectLayer.color = endColor;
            ColorTo.Animate(_effectLayer.gameObject, t, startColor);
            SetActionWait(t);
        }
        return true;
    }

    // 会話についての設定
    private bool CheckTalkSetting(string[] cmd) {
        if (!cmd[0].Equals("会話設定")) {
            return false;
        }
        // 以下の形式
        // ［会話設定：スキップ不可］
        // ［会話設定：フッター非表示］
        // ［会話設定：ヘッダー非表示］
        string kind = cmd[1];
        // These settings only hide elements; nothing in this class shows them again.
        if (kind == "スキップ不可") {
            _skipButton.gameObject.SetActive(false);
        }
        if (kind == "フッター非表示") {
            _footer.gameObject.SetActive(false);
        }
        if (kind == "ヘッダー非表示") {
            _header.gameObject.SetActive(false);
        }
        return true;
    }

    // バトル開始までの設定
    private bool CheckBattleSetting(string[] cmd) {
        if (!cmd[0].Equals("バトル設定")) {
            return false;
        }
        // 以下の形式
        // ［バトル設定：バックアタック：敵の数：3］
        Func<bool> waitFunc = TalkBattleSetting.DoSetting(cmd[1]);
        if (waitFunc != null) {
            SetGameActionWait(waitFunc);
        }
        return true;
    }

    // 操作ガイドを表示する
    private bool CheckMotionGuide(string[] cmd) {
        if (!cmd[0].Equals("操作ガイド")) {
            return false;
        }
        // 以下の形式
        // ［操作ガイド：寿司チーム1枚目］
        Func<bool> waitFunc = TalkMotionGuide.Start(cmd[1]);
        if (waitFunc != null) {
            SetGameActionWait(waitFunc);
        }
        return true;
    }

    // BGMを変更する
    private bool CheckChangeBgm(string[] cmd) {
        // 以下の形式
        // ［ＢＧＭ：ボスＢＭ］
        if (!cmd[0].Equals("ＢＧＭ")) {
            return false;
        }
        // An unknown or missing name stops the current BGM instead of playing one.
        BgmDefine bgm = TalkSoundMap.GetBgmDefine(cmd[1]);
        if (bgm != null) {
            bgm.Play(0.5f);
        } else {
            BgmDefine.Stop(0.5f);
        }
        return true;
    }
    
    // 会話中のSEを再生する
    private bool CheckSoundSe(string[] cmd) {
        // 以下の形式
        // ［ＳＥ：決定］
        // ［ＳＥ：ループ：静電気］
        // ［ＳＥ：終了待ち：爆発ＳＥ］
        // ［ＳＥ：停止：静電気］
        if (!cmd[0].Equals("ＳＥ")) {
            return false;
        }
        // cmd[1] must name the sound, and the tokens after it are options. An unknown name makes
        // the whole command a no-op.
        SeDefine se = TalkSoundMap.GetSeDefine(cmd[1]);
        if (se != null) {
            bool isLoop = false;
            bool isStop = false;
            bool isEndWait = false;
            for (int i = 2; i < cmd.Length; i++) {
                string optionText = cmd[i];
                if (optionText == "ループ") {
                    isLoop = true;
                }
                if (optionText == "停止") {
                    isStop = true;
                }
                if (optionText == "終了待ち") {
                    isEndWait = true;
                }
            }
            // Loop takes precedence over stop, and the end-wait option combines with either.
            if (isLoop) {
                se.PlayLoop();
            } else if (isStop) {
                se.Stop();
            } else {
                se.Play();
            }
            if (isEndWait) {
                SetActionWait(se.IsPlaying);
            }
        }
        return true;
    }
    
    // キャラクターの表示されているモデルのインデックスを取得する。
    private int GetActorIndex(string actorName) {
        // Returns the first active model whose actorName matches, or -1 when none does.
        foreach (ActorModelBase model in _actors) {
            if (!model.gameObject.activeSelf) {
                continue;
            }
            if (model.actorName != actorName) {
                continue;
            }
            return model.index;
        }
        return -1;
    }
    
    // モデルの演出の完了待ちの秒数をセットする
    private void SetActionWait(float time) {
        // Both SetActionWait overloads hide every message window so the old text does not stay up
        // during the effect. Neither clears the other kind of wait, and CheckActionWait runs the
        // timer before the function.
        _actionWaitingTime = time;
        foreach (MsgWindowBase window in _msgWindows) {
            window.gameObject.SetActive(false);
        }
    }
    
    // モデルの演出の完了待ちの判定関数をセットする
    private void SetActionWait(Func<bool> waitFunc) {
        _actionWaitFunc = waitFunc;
        foreach (MsgWindowBase window in _msgWindows) {
            window.gameObject.SetActive(false);
        }
    }

    // ゲーム終了待ち設定
    private void SetGameActionWait(Func<bool> waitFunc) {
        // Unlike SetActionWait, this hides the whole talk canvas while the game runs. The canvas
        // comes back in CheckActionWait once the function returns false.
        _actionWaitFunc = waitFunc;
        _canvas.gameObject.SetActive(false);
    }

    // 画面タップを受ける。
    public void OnPointerClick(PointerEventData ev) {
        // 選択肢ボタンを押せなかったり、シークするようになるのでタップは無視する
        if (_selectWaiting) {
            // Taps are ignored during a choice so they cannot advance or seek the text.
            return;
        }
        // 表示途中ならシーク、表示完了後は次の行を表示する
        if (_currentWindow != null && !_currentWindow.IsWaiting()) {
            _currentWindow.ReadSkip();
            return;
        } else if (_waiting) {
            SeDefine.TALK_NEXT.Play();
        }
        // Also cleared when no tap was pending. A tap during an effect wait therefore lets reading
        // continue as soon as that wait ends.
        _waiting = false;
    }
}
