/*
 * A lookup from a Japanese popup name to a sprite path and display scale. The table is built on
 * the first GetPopupSetting call and then kept.
 */
using System.Collections.Generic;

public class PopupNameMap {
  /**
   * 会話用ポップアップ
   */
  public class TalkPopupSetting {
    public string imagePath;
    public float imageScale;

    /// <summary>
    /// Several entries share one image path with different scales, so the scale belongs to the
    /// entry, not the image.
    /// </summary>
    public TalkPopupSetting(string path, float scale) {
      imagePath = path;
      imageScale = scale;
    }
  }

  /** Map データ */
  private static Dictionary<string, TalkPopupSetting> _map = null;

  private static void InitSettingMap() {
    if (_map != null) {
      return;
    }

    var map = new Dictionary<string, TalkPopupSetting>();

    map["チュートリアル１"] = new TalkPopupSetting("Sprites/Popup/tutorial1", 1);
    map["チュートリアル２"] = new TalkPopupSetting("Sprites/Popup/tutorial2", 1);
    map["チュートリアル３"] = new TalkPopupSetting("Sprites/Popup/tutorial3", 1);
    map["チュートリアル４"] = new TalkPopupSetting("Sprites/Popup/tutorial4", 1);
    map["チュートリアル５"] = new TalkPopupSetting("Sprites/Popup/tutorial5", 1);
    map["チュートリアル６"] = new TalkPopupSetting("Sprites/Popup/tutorial6", 2);

    map["ドリンクミー"] = new TalkPopupSetting("Sprites/Reflectors/Reflector0020", 2);

    map["テスト２"] = new TalkPopupSetting("Sprites/Reflectors/Reflector0006", 2);
    map["テスト３"] = new TalkPopupSetting("Sprites/Reflectors/Reflector0006", 3);

    _map = map;
  }

  public static TalkPopupSetting GetPopupSetting(string jpnName) {
    InitSettingMap();

    if (_map.ContainsKey(jpnName)) {
      return _map[jpnName];
    }

    // An unknown name raises an error dialog and the caller receives null.
    DialogFunc.AddErrorDialog("Popup Setting Not Found.\n" + jpnName);
    return null;
  }
}
