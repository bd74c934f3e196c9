/*
 * A full-screen prologue that shows text a page at a time over a flickering background with random
 * black streaks and specks. Show instantiates the prefab and calls Init at once, after Awake and
 * before Start, so the coroutine started in Start already has the lines. DisplayEffect fades the
 * background in, fills the Text slots in order, waits for a click, fades the page and repeats. At
 * the end it fades everything out, stops the BGM, calls the callback and destroys the window.
 * Update spawns the noise effects separately from that coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PrologueWindow : MonoBehaviour, IPointerClickHandler {
  [SerializeField] private Canvas                _canvas;
  [SerializeField] private RectTransform         _effectParent;
  [SerializeField] private GameObject            _effectGarbage;

  [SerializeField] private Text[]                _testArray;
  [SerializeField] private Image                 _bgImage;

  private System.Action                          _callback;
  private int                                    _textIndex;
  private string[]                               _textLines;

  private float  _nextLineCreate = 0;
  private float  _nextGarbageCreate = 0;

  public static PrologueWindow Show(List<string> texts, System.Action callback) {
    var prefab = Resources.Load< GameObject >(TalkFunc.PREFAB_PROLOGUE_WINDOW);
    var obj = GameObject.Instantiate(prefab);
    var ret = obj.GetComponent<PrologueWindow>();
    ret.Init(texts, callback);

    return ret;
  }

  private bool HasNextText() {
    return _textIndex < _textLines.Length;
  }

  private string NextText() {
    return _textLines[_textIndex++];
  }

  private void Init(List<string> texts, System.Action callback) {
    _textIndex = 0;
    _textLines = texts.ToArray();
    _callback = callback;
  }

  private void Awake() {
    _bgImage.color = Color.black;
    foreach (var text in _testArray) {
      text.color = Color.clear;
    }

    _canvas.worldCamera = Camera.main;
    _canvas.planeDistance = 3;
  }

  private void Start() {
    StartCoroutine(DisplayEffect());
  }

  /// <summary>
  /// Picks a brightness of 0.85–1 and a duration of 0.4–0.8 s, then queues a call back to itself so
  /// the flicker continues until DisplayEffect stops the image's animations.
  /// </summary>
  private void BgImageColorChange() {
    var value = RandomUtils.RandomBetween(0.85F, 1F);
    var time = RandomUtils.RandomBetween(0.4F, 0.8F);
    ColorTo.Animate(_bgImage.gameObject, time, Color.white * value);
    CallFunc.Animate(_bgImage.gameObject, BgImageColorChange);
  }

  private void Update() {
    // Each timer counts down; once below zero it is refilled with a random interval and spawns one
    // effect.
    _nextLineCreate -= Time.deltaTime;
    if (_nextLineCreate < 0) {
      _nextLineCreate = RandomUtils.RandomBetween(0.1F, 0.6F);
      CreateBlackLine();
    }

    _nextGarbageCreate -= Time.deltaTime;
    if (_nextGarbageCreate < 0) {
      _nextGarbageCreate = RandomUtils.RandomBetween(0.05F, 0.4F);
      CreateBlackGarbage();
    }
  }

  private void CreateBlackLine() {
    var w = _canvas.transform.GetComponent<RectTransform>().sizeDelta.x;
    var width = RandomUtils.RandomBetween(0.5F, 1.5F);
    var h = _canvas.transform.GetComponent<RectTransform>().sizeDelta.y;
    var x = RandomUtils.RandomBetween(-w * 0.4F, w * 0.4F);
    var x2 = x + RandomUtils.RandomBetween(-2F, 2F);
    var obj = new GameObject("Line", typeof(Image));
    var img = obj.GetComponent<Image>();
    img.color = Color.black;
    img.rectTransform.SetParent(_effectParent);
    img.rectTransform.sizeDelta = new Vector2(width, h);
    img.rectTransform.anchoredPosition3D = new Vector3(x, 0, 0);
    img.rectTransform.localScale = Vector3.one;
    Spawn.Animate(obj, new AnimeBase[] {ColorTo.Create(0.5F, Color.clear), MoveTo.Create(0.5F, new Vector3(x2, 0, 0))});
    RemoveSelf.Animate(obj, 0);
  }

  private void CreateBlackGarbage() {
    var w = _canvas.transform.GetComponent<RectTransform>().sizeDelta.x;
    var h = _canvas.transform.GetComponent<RectTransform>().sizeDelta.y;
    var x = RandomUtils.RandomBetween(-w * 0.45F, w * 0.45F);
    var y = RandomUtils.RandomBetween(-h * 0.45F, h * 0.45F);
    var obj = GameObject.Instantiate(_effectGarbage);
    var img = obj.GetComponent<Image>();
    img.color = Color.black;
    img.rectTransform.SetParent(_effectParent);
    img.rectTransform.anchoredPosition3D = new Vector3(x, y, 0);
    img.rectTransform.localScale = Vector3.one * RandomUtils.RandomBetween(0.1F, 0.2F);
    // Removed almost at once, so each speck shows only as a brief flash.
    RemoveSelf.Animate(obj, 0.001F);
  }

  private IEnumerator DisplayEffect() {
    yield return new WaitForSeconds(1F);

    ColorTo.Animate(_bgImage.gameObject, 2F, Color.white);
    yield return new WaitForSeconds(2F);

    BgImageColorChange();
    yield return new WaitForSeconds(1F);

    while (HasNextText()) {
      // An empty line is used up without being shown, so its slot stays clear and no 2 s wait is
      // spent on it.
      foreach (var text in _testArray) {
        if (HasNextText()) {
          string content = NextText();
          if (content.Length == 0) {
            continue;
          }
          text.text = content;
          ColorTo.Animate(text.gameObject, 1F, Color.white);
          yield return new WaitForSeconds(2F);
        }
      }

      // Reset just before waiting so that clicks made while the page appeared do not end the wait.
      clicked = false;
      yield return new WaitUntil(IsClicked);

      // The last page is not faded here; the 2 s fade below handles it.
      if (HasNextText()) {
        foreach (var text in _testArray) {
          ColorTo.Animate(text.gameObject, 0.5F, Color.clear);
        }
        yield return new WaitForSeconds(2F);
      }
    }

    foreach (var text in _testArray) {
      ColorTo.Animate(text.gameObject, 2F, Color.clear);
    }

    AnimeController.Stop(_bgImage.gameObject);
    ColorTo.Animate(_bgImage.gameObject, 2F, Color.black);
    BgmDefine.Stop(3F);

    yield return new WaitForSeconds(3F);

    if (_callback != null) { _callback(); }
    Destroy(gameObject);
  }

  private bool clicked;

  public void OnPointerClick(PointerEventData ev) {
    clicked = true;
  }

  private bool IsClicked() {
    return clicked;
  }
}
