using System.Collections.Generic;

/// <summary>
/// エネミー情報
/// </summary>
public class MEnemy
{
	/// <summary>
	/// エネミーid
	/// </summary>
	public int enemyId;
	/// <summary>
	/// 幅
	/// </summary>
	public int width;
	/// <summary>
	/// 高さ
	/// </summary>
	public int height;
	/// <summary>
	/// 名前
	/// </summary>
	public string name;
	/// <summary>
	/// 状態変化条件
	/// </summary>
	public int durability;
	/// <summary>
	/// ブロックエフェクト
	/// </summary>
	public List<BlockEffect> blockEffects;

	/// <summary>
	/// 損壊時に爆発するかどうか
	/// </summary>
	public bool defeatExplode;

	/// <summary>
	/// 画像名
	/// </summary>
	public string imageName { get { return string.Format( "Enemy{0:0000}", enemyId); } }
}
