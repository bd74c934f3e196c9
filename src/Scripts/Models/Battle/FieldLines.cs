/*
 * Builds grid line objects under this object, one per cell boundary, sized from the field
 * setting's column and row counts and its line spacing.
 */
using UnityEngine;

/// <summary>
/// フィールドのマス目の線
/// </summary>
public class FieldLines : MonoBehaviour
{
	/// <summary>
	/// フィールドの大きさに合わせて縦横の線を引く
	/// </summary>
	public void Init(FieldSetting setting)
	{
		int cols = setting.GetColumns();
		int rows = setting.GetRows();
		float centerX = (cols - 1) * 0.5f;
		float centerY = (rows - 1) * 0.5f;

		// Draws cols + 1 vertical lines on half-cell offsets; with 3 columns they fall at x =
		// −0.5, 0.5, 1.5 and 2.5, framing cells 0 to 2.
		for (int x = 0; x <= cols; x++)
		{
			AddLine(setting.GetGridPosition(x - 0.5f, centerY), new Vector3(0.02f, rows * setting.GetLineHeight(), 1f));
		}
		for (int y = 0; y <= rows; y++)
		{
			AddLine(setting.GetGridPosition(centerX, y - 0.5f), new Vector3(cols * setting.GetLineWidth(), 0.02f, 1f));
		}
	}

	private void AddLine(Vector3 position, Vector3 scale)
	{
		GameObject line = new GameObject("Line");
		line.transform.SetParent(transform);
		line.transform.position = position;
		line.transform.localScale = scale;
	}
}
