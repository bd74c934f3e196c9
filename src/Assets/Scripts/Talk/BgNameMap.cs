/*
 * Translates a Japanese background name into its asset key. Both spellings of "none" give "none",
 * and unknown names give null.
 */
using UnityEngine;

public class BgNameMap {
  /**
   * 背景画像
   * Resources/Sprites/BG/bg_*.jpg
   */
  public static string GetName(string jpnName) {
    if (jpnName == "ブリッジ") return "bridge";
    if (jpnName == "なし" || jpnName == "無し") return "none"; // fallback
    if (jpnName == "格納庫") return "hunger";
    if (jpnName == "ジャックの部屋") return "jackroom";
    if (jpnName == "休憩室") return "restroom";
    if (jpnName == "謁見の間") return "throne";
    if (jpnName == "廊下") return "corridor";
    if (jpnName == "ジョーカー") return "joker";

    return null;
  }
}
