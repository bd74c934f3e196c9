/*
 * Two static lookup tables keyed by Japanese text, each built on first use: one maps a speaker
 * name to an ActorSetting (asset name, colour, message and image offsets, pivot), the other maps
 * an expression word to an expression asset name. Each getter builds its table if needed, then
 * looks up the key and returns null when the key is absent.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorSettingMap {
  /** キャラクター設定 */
  public class ActorSetting {
    public string name;

    public Color color;
    public Vector2 msgOffset;
    public Vector2 imageOffset;
    public Vector2 callPivot;

    /// <summary>
    /// The pivot's x is fixed at 0.5, the horizontal centre; only its y differs per character.
    /// </summary>
    public ActorSetting(string name, Color color, Vector2 msgOffset, Vector2 imageOffset, float pivotY) {
      this.name = name;
      this.color = color;
      this.msgOffset = msgOffset;
      this.imageOffset = imageOffset;
      callPivot = new Vector2(0.5f, pivotY);
    }
  }

  private static Dictionary<string, ActorSetting> _infoMap = null;

  /// <summary>
  /// Builds the table only once; later calls return at once because _infoMap stays set.
  /// </summary>
  private static void InitSettingMap() {
    if (_infoMap != null) {
      return;
    }

    var orange = new Color(1f, 0.5f, 0f, 1f);

    var jackOffset = new Vector2(0f, 100f);
    var opOffset = new Vector2(0f, 50f);
    var rabbitOffset = new Vector2(0f, 300f);
    var defMsg = Vector2.zero;

    var map = new Dictionary<string, ActorSetting>();

    // NOTE: フォルダ名やアセット名の param は英数字推奨
    map["女王"] = new ActorSetting("queen", Color.red, defMsg, opOffset, 0.7f);
    map["サラ"] = new ActorSetting("mechanic", orange, defMsg, opOffset, 0.88f);
    map["ジャック"] = new ActorSetting("jack", Color.blue, jackOffset, defMsg, 0.9f);
    map["偽ジャック"] = new ActorSetting("jack2", Color.blue, jackOffset, defMsg, 0.9f);
    map["クラブ"] = new ActorSetting("jackc", Color.blue, jackOffset, defMsg, 0.9f);
    map["ダイヤ"] = new ActorSetting("jackd", Color.blue, jackOffset, defMsg, 0.9f);
    map["スペード"] = new ActorSetting("jacks", Color.blue, jackOffset, defMsg, 0.9f);
    map["アンネ"] = new ActorSetting("operator", orange, defMsg, opOffset, 0.88f);

    map["白うさぎ"] = new ActorSetting("rabbit", Color.gray, defMsg, rabbitOffset, 0.62f);

    _infoMap = map;
  }

  /// <summary>
  /// Unknown names give null rather than throwing.
  /// </summary>
  public static ActorSetting GetActorSetting(string jpnName) {
    InitSettingMap();

    return _infoMap.ContainsKey(jpnName) == false ? null : _infoMap[jpnName];
  }

  /**
   *  表情設定
   */
  private static Dictionary<string, string> _feelingMap = null;

  private static void InitFeelingMap() {
    if (_feelingMap != null) {
      return;
    }

    var map = new Dictionary<string, string>();

    map["ジャック_怒り"] = "anger_bashful";
    map["ジャック_照れ"] = "anger_bashful";

    map["怒り"] = "anger";
    map["照れ"] = "bashful";
    map["悲"] = "sad";
    map["不快"] = "sad";
    map["喜び"] = "happy";
    map["笑顔"] = "happy";
    map["驚き"] = "surprised";
    map["通常"] = "normal";
    map["通常２"] = "normal2";
    map["どや顔"] = "smug";
    map["特殊"] = "special";

    _feelingMap = map;
  }

  /// <summary>
  /// An entry prefixed with the actor's name overrides the shared one. Actor "ジャック" with "怒り" finds
  /// "ジャック_怒り" and gets "anger_bashful", while any other actor falls back to "anger". A word found
  /// in neither table gives null.
  /// </summary>
  public static string GetFeelingName(string actorName, string jpnName) {
    InitFeelingMap();

    // まずは名前付きで探す
    string key = actorName + "_" + jpnName;
    if (_feelingMap.ContainsKey(key)) {
      return _feelingMap[key];
    }

    // 共通の設定から探す
    if (_feelingMap.ContainsKey(jpnName)) {
      return _feelingMap[jpnName];
    }

    return null;
  }
}
