/// <summary>
/// Guide message window settings: display and render actions return 0, skipping is allowed, lines
/// hold 19 letters, and each letter takes 0.04 seconds.
/// </summary>
public class GuideMessageWindow : MsgWindowBase
{
	protected override float DisplayAction()
	{
		return 0f;
	}

	protected override float RenderTextAction()
	{
		return 0f;
	}

	protected override bool ENABLE_SKIP
	{
		get { return true; }
	}

	protected override int MAX_LINE_LETTERS
	{
		get { return 19; }
	}

	protected override float TIME_PER_LETTER
	{
		get { return 0.04f; }
	}
}
