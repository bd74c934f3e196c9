/// <summary>
/// Standard message window: no opening or per-letter animation, skipping allowed, 14 letters per
/// line, 0.04 s per letter.
/// </summary>
public class MsgWindow : MsgWindowBase {
  /** 通常メッセージウィンドウ */

  protected override float DisplayAction() {
    return 0;
  }

  protected override float RenderTextAction() {
    return 0;
  }

  protected override bool ENABLE_SKIP {
    get { return true; }
  }

  protected override int MAX_LINE_LETTERS {
    get { return 14; }
  }

  protected override float TIME_PER_LETTER {
    get { return 0.04F; }
  }
}
