/// <summary>
/// マス座標と進行方向の組
/// </summary>
public class PointAndDir
{
	public FieldPoint point;
	public Direction dir;

	/// <summary>
	/// Keeps the given point reference, so later changes to that object show here.
	/// </summary>
	public PointAndDir(FieldPoint point, Direction dir)
	{
		this.point = point;
		this.dir = dir;
	}
}
