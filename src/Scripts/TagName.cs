/// <summary>
/// GameObject のタグ名 (ToString() をタグとして使う)
/// </summary>
public enum TagName
{
	/// <summary>
	/// Each name must match a tag defined in the Unity project, since ToString() is the tag.
	/// </summary>
	Field,
	PageSelector,
	StageConfirmWindow,
	TalkWindow,
}
