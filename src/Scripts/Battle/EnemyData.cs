using UnityEngine;

/// <summary>
/// 敵データ
/// </summary>
public class EnemyData
{
	/// <summary>
	/// 座標
	/// </summary>
	public Vector2	point = new Vector2();

	/// <summary>
	/// 敵ID
	/// </summary>
	public int		enemyId;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public EnemyData()
	{
	}

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public EnemyData(float x, float y, int enemyId)
	{
		// The properties below look up the master record by enemyId on every access.
		point.x = x;
		point.y	= y;
		this.enemyId = enemyId;
	}

	// マスターデータ
	public MEnemy mEnemy { get { return MasterData.GetMEnemy(enemyId); } }

	// ブロック数 横
	public int width { get { return mEnemy.width; } }

	// ブロック数 縦
	public int height { get { return mEnemy.height; } }

	// 耐久値
	public int durability { get { return mEnemy.durability; } }

	// 画像名
	public string imageName { get { return mEnemy.imageName; } }
}
