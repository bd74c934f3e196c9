/*
 * Types out a speaker's message over time. SetText splits the text into lines, and ParseTextEvents
 * turns each line into timed events: letters, line wraps, waits, expression changes and skip
 * locks. Update then plays every event whose time falls inside each frame's elapsed window.
 * Subclasses supply the opening and per-batch animations, the letters per line, the per-letter
 * delay and whether skipping is allowed. Once every event has played, the window shows the pointer
 * and stops until SetText is called again.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public abstract class MsgWindowBase : MonoBehaviour {
  /** メッセージウィンドウのベース */

	[SerializeField] private Text         _nameText;
  [SerializeField] private Text         _text;
  [SerializeField] private GameObject   _pointer;
  [SerializeField] private Image        _baseImage;
  /// <summary>
  /// Horizontal gap between the speaker's anchored x and the window, applied in SetText.
  /// </summary>
  [SerializeField] private float        _msgWindowDistance = 180;

  private ActorModelBase                _actor;
  private float                         _totalTime;
  private float                         _renderTime;
  private float                         _animateTime;
  private bool                          _skipped;
  /// <summary>
  /// ReadTextEvents stops at the first event at or past the frame end, so it relies on this array
  /// staying in the time order it was built in.
  /// </summary>
  private TextEvent[]                   _textEvents;
  private string                        _curText;
  private int                           _totalNewlines;
  private int                           _curNewLines;
  private bool                          _skipDisable;
  private float                         _defaultPosY;
  private RectTransform                 _rectTransform;
  private SeDefine                      _textProgressSe;

  // 表示アニメーションを再生する
  protected abstract float DisplayAction();

  // テキスト描画時にキャラクター演出を再生する
  protected abstract float RenderTextAction();

  // スキップを許可するかどうか
  protected abstract bool ENABLE_SKIP { get; }

  // 最大行文字数
  protected abstract int MAX_LINE_LETTERS { get; }

  // 1文字に表示にかかる時間
  protected abstract float TIME_PER_LETTER { get; }

  public void SetTextProgressSe(SeDefine seDefine) {
    _textProgressSe = seDefine;
  }

  private void Awake() {
    Initialize();
  }

  /// <summary>
  /// Called from both Awake and SetText so that SetText works even if it runs first. The null check
  /// keeps the default Y from being re-read after the window has been moved.
  /// </summary>
  private void Initialize() {
    if (_rectTransform == null) {
      _rectTransform = (RectTransform)(transform);
      _defaultPosY = _rectTransform.anchoredPosition.y;
    }
  }

  /**
   * @param text テキストイベント変換前のメッセージ(専用の記号で描画の制御をできるように
   * @param time その時点までにかかった時間
   * @param events 解析したTextEvent
   * @return ベースとなる時間 (次のテキストを解析する場合はここの返ってくる値を使ってください
   */
  private float ParseTextEvents(string text, float time, List<TextEvent> events) {
    // Example with 14 letters per line and 0.04 s per letter, starting at 0: "ab(@wait 1)c" gives
    // a at 0.04, b at 0.08, a wait marker at 1.08, c at 1.12 and a closing Newline at 1.12. It
    // returns 1.12.
    char[] chars = text.ToCharArray();
    int curLine = 0;
    int totalLetter = 0;

    for (int i = 0; i < chars.Length; ++i) {
      // After 14 letters curLine is 14, so a Newline is inserted before the fifteenth.
      if (curLine >= MAX_LINE_LETTERS) {
        curLine = 0;
        events.Add(new Newline(time));
      }

      char letter = chars[i];
      // The inner loop leaves i on the closing ')', and the for loop's ++i steps over it.
      if (letter == '(' && (i + 1) < (chars.Length) && chars[i + 1] == '@') {
        // 演出系コマンドを解析
        i += 2;
        string param = string.Empty;
        while (i < chars.Length) {
          char c = chars[i];
          if (c == ')') {
            break;
          }

          ++i;
          param += c;
        }

        // 演出分解
        string[] param_split = Regex.Split(param, " ");
        string command = param_split[0];

        // 演出解析
        if (command == "wait") {
          // 指定秒待つ
          float defWait = 0.5f;
          // StringUtils.ParseFloat is given 0.5 s as its fallback.
          float waitTime = param_split.Length <= 1 ? defWait : StringUtils.ParseFloat(param_split[1], defWait);
          time += waitTime;

          // Tip: 待ち時間だけで発動するイベントはないが、描画を一時停止するために待ち時間のカウントを発行しておきます
          var evt = new TextEvent();
          evt.time = time;
          events.Add(evt);
          continue;

        } else if (command == "feeling") {
          // 表情変更
          string feelingName = param_split.Length <= 1 ? string.Empty : param_split[1];
          string feeling = ActorSettingMap.GetFeelingName(_actor.actorName, feelingName);
          if (feeling == null) {
            DialogFunc.AddErrorDialog("Unknown Feeling Name." + feelingName);
            continue;
          }

          var evt = new ChangeFeeling();
          evt.time = time;
          evt.feeling = feeling;
          events.Add(evt);
          continue;

        } else if (command == "skip-disable" || command == "skip-enable") {
          // 描画中のスキップ操作で送れない演出シーケンスを作る場合
          var evt = new SkipDisable();
          evt.time = time;
          // skip-disable sets the lock and skip-enable clears it when Update reaches this event.
          evt.disable = command == "skip-disable";
          events.Add(evt);
          continue;
        }

        DialogFunc.AddErrorDialog("Unknown Commond." + command);
      }

      time += TIME_PER_LETTER;

      {
        var evt = new AddText();
        evt.time = time;
        evt.text = letter.ToString();
        events.Add(evt);
      }

      ++curLine;
      ++totalLetter;
    }

    // 行の最終行だった場合は次の行用の改行を入れます
    if (curLine > 0) {
      events.Add(new Newline(time));
    }

    return time;
  }

  /// <summary>
  /// Each line is passed the previous line's end time, so all lines share one clock.
  /// </summary>
  public void SetText(ActorModelBase actor, string baseText) {
    Initialize();

    // 話しているアクターの情報を反映する
    _actor = actor;
    if (_nameText != null) {
      _nameText.text = actor.displayName;
    }
    if (_baseImage != null) {
      _baseImage.color = actor.baseColor;
    }

    // ウィンドウ位置を設定する
    float posX = actor.rectTransform.anchoredPosition.x;
    float posY = _defaultPosY;
    // A speaker at x = -200 with a distance of 180 gives -20; a speaker at x = 200 gives 20.
    // msgOffset is then added.
    float newX = posX + ((posX <= 0 ? 1 : -1) * _msgWindowDistance);
    _rectTransform.anchoredPosition = new Vector2(newX, posY) + actor.msgOffset;

    // テキストをイベントに分解する
    var eventList = new List<TextEvent>();
    float time = 0;
    string[] splitLines = Regex.Split(baseText, "\r?\n");
    foreach (string line in splitLines) {
      time = ParseTextEvents(line, time, eventList);
    }

    // 末尾の改行分を取り除く
    for (int i = eventList.Count - 1; i >= 0; --i) {
      if (eventList[i] is AddText) {
        break;
      }

      if (eventList[i] is Newline) {
        eventList.RemoveAt(i);
        continue;
      }
    }

    // 描画の前処理
    _skipDisable = false;
    _skipped = false;
    _totalTime = eventList.Count > 0 ? eventList[eventList.Count - 1].time : 0;
    _textEvents = eventList.ToArray();
    _renderTime = 0;
    _text.text = string.Empty;
    _pointer.SetActive(false);
    _curText = string.Empty;
    _curNewLines = 0;

    // 改行の数だけ入れておいて後からタイミングで分けていく作戦
    _totalNewlines = 0;
    // Counting the Newlines up front lets Update pad the shown string with the breaks not yet
    // reached, so the string always has its final line count.
    foreach (var evt in _textEvents) {
      if (evt is Newline) {
        ++_totalNewlines;
      }
    }

    // 描画を開始する
    _animateTime = DisplayAction();
  }

  /// <summary>
  /// A skip request is ignored when the subclass forbids it or a skip-disable event is in effect.
  /// Once set, it stays until the next SetText.
  /// </summary>
  public void ReadSkip() {
    if (!ENABLE_SKIP) {
      return;
    }

    if (_skipDisable) {
      return;
    }

    _skipped = true;
  }

  // テキストイベントの種別
  private class TextEvent {
    public float time;
  }

  // テキストを追加する
  private class AddText : TextEvent {
    public string text;
  }

  // 表情変更する
  private class ChangeFeeling : TextEvent {
    public string feeling;
  }

  // 改行する
  private class Newline : TextEvent {
    public Newline(float time) {
      this.time = time;
    }
  }

  // 描画中の操作に干渉させないイベントを処理するのに使う
  private class SkipDisable : TextEvent {
    public bool disable;
  }

  /// <summary>
  /// The pointer is shown only after playback ends, so it doubles as the flag that halts Update.
  /// </summary>
  public bool IsWaiting() {
    return _pointer.activeSelf;
  }

  // 指定した時間のテキストイベントを読み込み
  private List<TextEvent> ReadTextEvents(float lastTime, float curTime) {
    List<TextEvent> events = null;
    foreach (TextEvent evt in _textEvents) {
      var time = evt.time;
      if (time < lastTime) {
        continue;
      }

      if (curTime <= time) {
        break;
      }

      if (events == null) {
        events = new List<TextEvent>();
      }

      events.Add(evt);
    }

    return events;
  }

  private void Update() {
    if (IsWaiting()) {
      return;
    }

    if (_animateTime > 0) {
      _animateTime -= Time.deltaTime;
      return;
    }

    // The pointer appears on the first frame after the clock passes the last event's time.
    if (_totalTime < _renderTime) {
      _pointer.SetActive(true);
      return;
    }

    // 前回描画から現在時間までに発生しているテキストを処理する
    float lastTime = _renderTime;
    _renderTime += Time.deltaTime;
    // Skipping moves the clock far ahead, so the remaining events are read in this one frame with
    // the letter sound muted.
    if (_skipped) {
      _renderTime = 1000; // 最後まですっとばす
    }
    float nextTime = _renderTime;
    List<TextEvent> events = ReadTextEvents(lastTime, nextTime);
    if (events == null || events.Count == 0) {
      return;
    }

    string curAddLetters = string.Empty;
    foreach (var evt in events) {
      if (evt is AddText) {
        _curText += ((AddText)evt).text;

        curAddLetters += ((AddText)evt).text;

        // 文字送りが発生したので、音を鳴らす
        if (_skipped == false && _textProgressSe != null) {
          _textProgressSe.Play();
        }
        continue;

      } else if (evt is Newline) {
        _curText += "\n";
        ++_curNewLines;
        continue;

      } else if (evt is ChangeFeeling) {
        _actor.SetFeeling(((ChangeFeeling)evt).feeling);
        continue;

      } else if (evt is SkipDisable) {
        _skipDisable = ((SkipDisable)evt).disable;
        continue;
      }
    }

    _text.text = _curText;

    // まだ描画できてない行に対して改行を作る
    for (int i = _curNewLines; i < _totalNewlines; ++i) {
      _text.text += "\n";
    }

    // 新しく描画される文字があれば演出付きで演出する
    if (curAddLetters.Length > 0) {
      _animateTime = RenderTextAction();
    }
  }
}
