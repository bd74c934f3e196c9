using UnityEngine;

/// <summary>
/// フィールド上のマス座標
/// </summary>
public class FieldPoint
{
	public int x;
	public int y;

	public FieldPoint()
	{
	}

	public FieldPoint(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	/// <summary>
	/// Vector2 に変換
	/// </summary>
	public Vector2 ToVector2()
	{
		return new Vector2(x, y);
	}
}
