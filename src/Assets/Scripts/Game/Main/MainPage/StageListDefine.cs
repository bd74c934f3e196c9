/*
 * Groups stages into chapters for the stage select scroller and caches the groups on first use.
 * Stage IDs of the form stage{n}-... give the chapter number. Each new chapter starts a group with
 * its first stage index and a prefab path ending in that number, and every stage extends the
 * current group's last index. Get and GetMaxStageIndex search this cached list.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// ステージ選択画面に一度に並べるステージの範囲 (章ごと。ステージID stage{章}-{番号} の章でまとめる)
/// </summary>
public class StageListDefine
{
	private const string PREFAB_FORMAT = "Prefabs/StageSelect/StageScroller{0}";

	/// <summary>
	/// 最初のステージ番号
	/// </summary>
	public int stageIndexFrom;

	/// <summary>
	/// 最後のステージ番号
	/// </summary>
	public int stageIndexTo;

	/// <summary>
	/// スクロール画面のプレハブ
	/// </summary>
	public string prefabName;

	private static List<StageListDefine> _list = null;

	private static List<StageListDefine> GetList()
	{
		if (_list == null)
		{
			_list = new List<StageListDefine>();
			string lastChapter = null;
			foreach (StageFileInfo info in StageInfoFunc.GetStageFileInfoList())
			{
				// An ID that does not match yields an empty chapter string, which still forms its
				// own group.
				string chapter = Regex.Match(info.stageId, "^stage([0-9]+)-").Groups[1].Value;
				// A group starts only when the chapter differs from the previous stage's, so the
				// list must come in chapter order; a chapter that appears again later gets a
				// second group.
				if (chapter != lastChapter)
				{
					StageListDefine define = new StageListDefine();
					define.stageIndexFrom = info.stageIndex;
					define.prefabName = string.Format(PREFAB_FORMAT, chapter);
					_list.Add(define);
					lastChapter = chapter;
				}
				// Stages 1 to 5 of chapter 1 give stageIndexFrom 1 and stageIndexTo 5.
				_list[_list.Count - 1].stageIndexTo = info.stageIndex;
			}
		}
		return _list;
	}

	/// <summary>
	/// 指定したステージ番号を含む範囲を取得する (なければ null)
	/// </summary>
	public static StageListDefine Get(int stageIndex)
	{
		foreach (StageListDefine define in GetList())
		{
			if (define.stageIndexFrom <= stageIndex && stageIndex <= define.stageIndexTo)
			{
				return define;
			}
		}
		return null;
	}

	/// <summary>
	/// 最後のステージ番号
	/// </summary>
	public static int GetMaxStageIndex()
	{
		List<StageListDefine> list = GetList();
		// With no stages, the result is 0.
		return list.Count == 0 ? 0 : list[list.Count - 1].stageIndexTo;
	}
}
