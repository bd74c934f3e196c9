/*
 * One choice button in a TalkWindow. SetTextData resets it for reuse, OnTapped sends its index
 * back, and StartSelectAnimation highlights it if its index is the chosen one and otherwise greys
 * it out and shifts it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectButton : MonoBehaviour {
  [SerializeField] private Text   _text;
  [SerializeField] private Image  _frameImage;
  [SerializeField] private Image  _selectImage;

  private TalkWindow              _talkWindow;
  private int                     _index;
  private Vector2                 _basePos;

  private bool                    _selectedAnime;
  private float                   _selectedAnimeTime;

  private static readonly Color TEXT_COLOR = Color.white;
  private static readonly Color SELECTED_COLOR = Color.yellow;
  private static readonly Color INVALID_COLOR = Color.gray;

  private void Awake() {
    // Home position; SetTextData restores it after stopping animations so reused buttons do not
    // drift.
    _basePos = ((RectTransform)(transform)).anchoredPosition;
  }

  private void Update() {
    if (_selectedAnime) {
      _selectedAnimeTime += Time.deltaTime;
      // Blinks three times in one second, then stays clear. At t = 1/6, v = 0.5 and alpha = 0.5 +
      // 0.5 = 1. From t = 1, v = 3, cos(6π) = 1 and alpha = 0.
      var v = Mathf.Min(_selectedAnimeTime * 3, 3);
      var v2 = Mathf.Cos(Mathf.PI * 2 * v);
      var alpha = 0.5F - v2 * 0.5F;
      _selectImage.color = new Color(1, 1, 1, alpha);
    }
  }

  public void SetTextData(TalkWindow talkWindow, int index, string text) {
    _talkWindow = talkWindow;
    _index = index;
    _text.text = text;
    _text.color = TEXT_COLOR;
    _frameImage.color = Color.white;
    _selectImage.enabled = false;
    _selectedAnime = false;

    AnimeController.Stop(gameObject);
    ((RectTransform)(transform)).anchoredPosition = _basePos;
    gameObject.SetActive(true);
  }

  // クリック時の動作
  public void OnTapped() {
    _talkWindow.DoSelect(_index);
  }

  public void StartSelectAnimation(int selectedIndex) {
    bool isSelected = selectedIndex == _index;
    if (isSelected) {
      _text.color = SELECTED_COLOR;
      _selectImage.enabled = true;
      _selectedAnime = true;
      _selectedAnimeTime = 0;

      MoveTo.Animate(gameObject, 0.1F, _basePos + new Vector2(-10, 0));
    } else {
      MoveTo.Animate(gameObject, 0.1F, _basePos + new Vector2(10, 0));
      _frameImage.color = INVALID_COLOR;
      _text.color = INVALID_COLOR;
    }
  }
}
