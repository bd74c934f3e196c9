/*
 * Passes a tap on to the assigned TalkWindow's DoSkip.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SkipButton : MonoBehaviour {
  [SerializeField] private TalkWindow _talkWindow;

  // クリック時の動作
  public void OnTapped() {
    _talkWindow.DoSkip();
  }
}
