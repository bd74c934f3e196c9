/*
 * Loads stage files from Resources text assets and parses them into StageEditInfo, keeping results
 * in a static dictionary keyed by stage id. GetCachedStageInfo calls LoadStageInfo on a miss, and
 * LoadStageInfo hands the text to Parse. Parse fills the settings by item name, collects enemy,
 * boss, gimmick and item lines, and builds the field grid from the digit rows after attr. A
 * missing file gives null, which is cached too, so that stage is not loaded again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// ステージファイルの読み込みとキャッシュ
/// </summary>
/// <remarks>
/// ステージファイルは Resources 以下のテキスト。一行に「項目名 値…」(空白区切り)、// で始まる行は注釈。
/// 項目名は StageEditInfo の変数名と同じ。enemy / boss / gimmick / item は一行に一つずつ並べる。
///   enemy x y enemyId / boss x y enemyId / gimmick x y gimmickId dir groupId / item itemId weight
/// attr の次の行からはフィールドのマス (0:なし 1:通常) を奥の行 (y の大きい方) から順に並べる。
/// </remarks>
public static class StageInfoDatabase
{
	/// <summary>
	/// Only GetCachedStageInfo writes entries, including null for missing files, and no entry is
	/// ever removed.
	/// </summary>
	private static Dictionary<string, StageInfoBase> _cache = new Dictionary<string, StageInfoBase>();

	/// <summary>
	/// ステージ情報を読み込む (ファイルがなければ null)
	/// </summary>
	public static StageInfoBase LoadStageInfo(StageFileInfo fileInfo)
	{
		if (fileInfo == null)
		{
			return null;
		}
		TextAsset text = Resources.Load<TextAsset>(fileInfo.fileName);
		if (text == null)
		{
			return null;
		}
		// Each call reloads and reparses the file, and parse errors are not caught here, so they
		// reach the caller.
		return Parse(fileInfo.fileName, text.text);
	}

	/// <summary>
	/// 読み込み済みのステージ情報を取得する
	/// </summary>
	public static StageInfoBase GetCachedStageInfo(StageFileInfo fileInfo)
	{
		StageInfoBase info;
		// fileInfo.stageId is read before any null check, so a null fileInfo throws here instead
		// of returning null.
		if (!_cache.TryGetValue(fileInfo.stageId, out info))
		{
			info = LoadStageInfo(fileInfo);
			_cache[fileInfo.stageId] = info;
		}
		return info;
	}

	/// <summary>
	/// ステージに会話 (戦闘前かクリア後) があるか
	/// </summary>
	public static bool CheckExistTalkFile(StageFileInfo fileInfo)
	{
		return TalkFunc.CheckExistTalkFile(fileInfo);
	}

	private static StageEditInfo Parse(string fileName, string text)
	{
		StageEditInfo info = new StageEditInfo();
		List<EnemyData> enemies = new List<EnemyData>();
		List<EnemyData> boss = new List<EnemyData>();
		List<GimmickData> gimmicks = new List<GimmickData>();
		List<ItemData> items = new List<ItemData>();
		List<string> rows = null;

		// Splitting on \r?\n handles both CRLF and LF files.
		foreach (string line in Regex.Split(text, "\r?\n"))
		{
			string[] v = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (v.Length == 0 || v[0].StartsWith("//"))
			{
				continue;
			}
			// フィールドのマスの行
			if (rows != null && Regex.IsMatch(v[0], "^[0-9]+$"))
			{
				rows.Add(v[0]);
				continue;
			}
			// A first token made only of digits counts as a grid row only after attr, so a row
			// must be one unbroken run of digits such as 0110. Every other line comes here: too
			// few values throw IndexOutOfRangeException, and an unknown name throws
			// FormatException.
			switch (v[0])
			{
			case "stageTypeId":		info.stageTypeId = ToInt(v[1]); break;
			// Enum.Parse is case-sensitive here and throws on a name the enum lacks.
			case "condition":		info.condition = (VictoryConditions)Enum.Parse(typeof(VictoryConditions), v[1]); break;
			case "conditionNum":	info.conditionNum = ToInt(v[1]); break;
			case "startPoint":		info.startPoint = new FieldPoint(ToInt(v[1]), ToInt(v[2])); break;
			case "bombNum":			info.bombNum = ToInt(v[1]); break;
			case "enemyLevel":		info.enemyLevel = ToInt(v[1]); break;
			case "itemHappenRate":	info.itemHappenRate = ToDouble(v[1]); break;
			case "energyBase":		info.energyBase = ToInt(v[1]); break;
			case "energyRate":		info.energyRate = ToDouble(v[1]); break;
			case "energyBonus":		info.energyBonus = ToInt(v[1]); break;
			case "defaultDir":		info.defaultDir = (Direction)Enum.Parse(typeof(Direction), v[1]); break;
			case "maxRankScore":	info.maxRankScore = ToInt(v[1]); break;
			// A second attr line starts a new list, so the rows read so far are dropped.
			case "attr":			rows = new List<string>(); break;
			case "enemy":			enemies.Add(new EnemyData(ToFloat(v[1]), ToFloat(v[2]), ToInt(v[3]))); break;
			case "boss":			boss.Add(new EnemyData(ToFloat(v[1]), ToFloat(v[2]), ToInt(v[3]))); break;
			case "gimmick":
				{
					GimmickData data = new GimmickData();
					data.point = new FieldPoint(ToInt(v[1]), ToInt(v[2]));
					data.gimmickId = ToInt(v[3]);
					data.dir = (Direction)Enum.Parse(typeof(Direction), v[4]);
					data.groupId = ToInt(v[5]);
					gimmicks.Add(data);
				}
				break;
			case "item":
				{
					ItemData data = new ItemData();
					data.itemId = ToInt(v[1]);
					data.weight = ToInt(v[2]);
					items.Add(data);
				}
				break;
			default:
				throw new FormatException(fileName + ": " + line);
			}
		}

		// 奥の行から書いてあるので、下の行 (y = 0) から詰める
		int height = rows.Count;
		// With no attr line, rows is still null; with attr but no rows after it, rows is empty.
		// Both cases throw when the grid size is read. The width comes from the first listed row.
		int width = rows[0].Length;
		info.attr = new int[height, width];
		for (int y = 0; y < height; y++)
		{
			// Example: rows listed as A, B, C give y = 0 from C and y = 2 from A.
			string row = rows[height - 1 - y];
			for (int x = 0; x < width; x++)
			{
				info.attr[y, x] = row[x] - '0';
			}
		}
		info.enemies = enemies.ToArray();
		info.boss = boss.ToArray();
		info.gimmicks = gimmicks.ToArray();
		info.items = items.ToArray();
		return info;
	}

	private static int ToInt(string s)
	{
		return int.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Invariant culture keeps '.' as the decimal separator whatever the device locale.
	/// </summary>
	private static float ToFloat(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	private static double ToDouble(string s)
	{
		return double.Parse(s, CultureInfo.InvariantCulture);
	}
}
