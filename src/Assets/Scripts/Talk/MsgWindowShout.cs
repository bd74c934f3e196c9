/*
 * Shouting message window: it is shown at 80% scale, refuses skipping, shows letters almost at
 * once and pulses on each new batch.
 */
using UnityEngine;

public class MsgWindowShout : MsgWindowBase {
  /** 叫んでいるときのメッセージウィンドウ */

  protected override float DisplayAction() {
    transform.localScale = Vector3.one * 0.8F;
    return 0;
  }

  /// <summary>
  /// Adds scaling to 1.15 and back to 1 in 0.15 s steps; returning 0.5 pauses further letters for
  /// half a second.
  /// </summary>
  protected override float RenderTextAction() {
    var anime = AnimeController.Get(gameObject);
    anime.Add(EaseOut.Create(ScaleTo.Create(0.15f, Vector3.one * 1.15F)));
    anime.Add(EaseIn.Create(ScaleTo.Create(0.15f, Vector3.one)));
    return 0.5F;
  }

  protected override bool ENABLE_SKIP {
    get { return false; }
  }

  protected override int MAX_LINE_LETTERS {
    get { return 14; }
  }

  protected override float TIME_PER_LETTER {
    get { return 0.00001F; }
  }
}
