/*
 * Helpers for grid directions and coordinates. Turns, reversals and angle differences work by
 * index arithmetic modulo 4 over a fixed clockwise list. Moves step x or y by one, with y growing
 * toward TOP.
 */
using System.Collections.Generic;

/// <summary>
/// フィールド上の方向・座標の計算
/// </summary>
public static class FieldCalc
{
	// 時計回りの順番
	private static readonly Direction[] CLOCKWISE = { Direction.TOP, Direction.RIGHT, Direction.BOTTOM, Direction.LEFT };

	private static int GetIndex(Direction dir)
	{
		// Returns -1 for NONE or for any value not in the list.
		return System.Array.IndexOf(CLOCKWISE, dir);
	}

	/// <summary>
	/// from から to までの右回り90度の回数 (0～3)
	/// </summary>
	public static int CalcDiffAngle(Direction from, Direction to)
	{
		// The +4 keeps the sum non-negative before the modulo; for example, LEFT to TOP gives (0 −
		// 3 + 4) % 4 = 1.
		return (GetIndex(to) - GetIndex(from) + 4) % 4;
	}

	/// <summary>
	/// 次の方向 (true:右回り false:左回り)
	/// </summary>
	public static Direction CalcNextDirection(Direction dir, bool turnRight)
	{
		int index = GetIndex(dir);
		if (index < 0)
		{
			return dir;
		}
		// Adding 3 is one step counterclockwise modulo 4; for example, TOP turning left gives
		// LEFT.
		return CLOCKWISE[(index + (turnRight ? 1 : 3)) % 4];
	}

	/// <summary>
	/// 逆方向
	/// </summary>
	public static Direction CalcReverseDirection(Direction dir)
	{
		int index = GetIndex(dir);
		if (index < 0)
		{
			return Direction.NONE;
		}
		return CLOCKWISE[(index + 2) % 4];
	}

	/// <summary>
	/// 指定方向に1マス進んだ座標 (方向なしなら同じ座標)
	/// </summary>
	public static FieldPoint CalcNextPosition(FieldPoint point, Direction dir)
	{
		switch (dir)
		{
			case Direction.TOP:		return new FieldPoint(point.x, point.y + 1);
			case Direction.RIGHT:	return new FieldPoint(point.x + 1, point.y);
			case Direction.BOTTOM:	return new FieldPoint(point.x, point.y - 1);
			case Direction.LEFT:	return new FieldPoint(point.x - 1, point.y);
		}
		// NONE or any other value returns the same instance that was passed in, not a copy.
		return point;
	}

	/// <summary>
	/// width x height のブロックの指定方向に隣接する range マス分の座標リスト
	/// </summary>
	public static List<FieldPoint> CalcNextPositionList(FieldPoint point, int width, int height, Direction dir, int range)
	{
		List<FieldPoint> list = new List<FieldPoint>();
		for (int i = 0; i < range; i++)
		{
			switch (dir)
			{
				case Direction.TOP:
				case Direction.BOTTOM:
					// Rows start just past the block's edge and move outward by one per step.
					// Example: point (2,3), width 2, height 1, TOP, range 2 gives (2,4), (3,4),
					// (2,5), (3,5). A range of 0 or less, or NONE, yields an empty list.
					int y = (dir == Direction.TOP) ? point.y + height + i : point.y - 1 - i;
					for (int x = point.x; x < point.x + width; x++)
					{
						list.Add(new FieldPoint(x, y));
					}
					break;
				case Direction.RIGHT:
				case Direction.LEFT:
					int x2 = (dir == Direction.RIGHT) ? point.x + width + i : point.x - 1 - i;
					for (int y2 = point.y; y2 < point.y + height; y2++)
					{
						list.Add(new FieldPoint(x2, y2));
					}
					break;
			}
		}
		return list;
	}

	/// <summary>
	/// 方向の角度 (z軸回転、上が0度)
	/// </summary>
	public static float GetDirectionAngle(Direction dir)
	{
		switch (dir)
		{
			// Clockwise directions get decreasing angles, so RIGHT is −90 and LEFT is 90.
			case Direction.RIGHT:	return -90f;
			case Direction.BOTTOM:	return 180f;
			case Direction.LEFT:	return 90f;
		}
		return 0f;
	}
}
