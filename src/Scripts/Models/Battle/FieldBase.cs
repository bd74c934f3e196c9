/*
 * Builds the battle field from _fieldSetting. It creates the FieldObjects grid, then places
 * invalid-cell blocks, enemies, gimmicks and plain floors, and ends by calling BattleStartAction
 * on the grid's blocks. Every object goes through CreateFieldObject, which places it at its grid
 * position under fieldObjectsTransform and applies the shared rotation and scale.
 * CreateAddFieldObject also registers the block in the grid, while CreateNormalFloor does not.
 * _fieldSetting must be set before InitFieldObjects runs.
 */
using UnityEngine;

/// <summary>
/// フィールド基底 (Field と FieldImage 共通)
/// ステージ設定からブロック・敵・ギミック・床を生成して配置する
/// </summary>
public abstract class FieldBase : MonoBehaviour
{
	protected FieldSetting _fieldSetting = null;
	protected FieldObjects _fieldObjects = null;

	/// <summary>
	/// フィールドオブジェクトの親
	/// </summary>
	public abstract Transform fieldObjectsTransform { get; }

	/// <summary>
	/// ステージの壁・敵・ギミック・床を配置する
	/// </summary>
	protected void InitFieldObjects()
	{
		int cols = _fieldSetting.GetColumns();
		int rows = _fieldSetting.GetRows();
		_fieldObjects = new FieldObjects();
		_fieldObjects.Init(cols, rows);

		// 壁
		for (int x = 0; x < cols; x++)
		{
			for (int y = 0; y < rows; y++)
			{
				if (_fieldSetting.GetFieldAttribute(x, y) != FieldSetting.FieldAttribute.INVALID)
				{
					continue;
				}
				GameObject obj = CreateAddFieldObject(BattlePrefab.INVALID_BLOCK, x, y);
				// "this as Field" passes the field only when this instance is a Field; for any
				// other subclass the argument is null.
				obj.GetComponent<BlockBase>().Initialize(this as Field);
			}
		}

		// 敵
		EnemyData[] enemies = _fieldSetting.GetEnemyDatas();
		if (enemies != null)
		{
			foreach (EnemyData data in enemies)
			{
				AddEnemyObject(data, false, true);
			}
		}

		// ギミック
		GimmickData[] gimmicks = _fieldSetting.GetGimmickDatas();
		if (gimmicks != null)
		{
			foreach (GimmickData data in gimmicks)
			{
				AddGimmickObject(data);
			}
		}

		// 床 (床ギミックのないマス)
		for (int x = 0; x < cols; x++)
		{
			for (int y = 0; y < rows; y++)
			{
				// Runs after the gimmicks so that a cell HasFloorObject reports as holding a floor
				// gimmick does not also get a flat floor.
				if (_fieldSetting.GetFieldAttribute(x, y) == FieldSetting.FieldAttribute.FREE && !_fieldObjects.HasFloorObject(x, y))
				{
					CreateNormalFloor(x, y, BattlePrefab.NORMAL_FLOOR_FLAT);
				}
			}
		}

		// バトル開始
		foreach (BlockBase block in _fieldObjects.GetFieldBlockList())
		{
			block.BattleStartAction();
		}
	}

	/// <summary>
	/// フィールド座標 (ブロックの中心) にオブジェクトを生成する
	/// </summary>
	protected GameObject CreateFieldObject(BattlePrefab prefab, float x, float y)
	{
		Vector3 pos = _fieldSetting.GetGridPosition(x, y);
		GameObject obj = Instantiate(BattlePrefabCache.Get(prefab), pos, Quaternion.identity);
		// SetParent keeps the world position set by Instantiate, because worldPositionStays
		// defaults to true.
		obj.transform.SetParent(fieldObjectsTransform);
		obj.transform.localRotation = BattleSetting.OBJECT_QUATERNION_3D;
		// Multiplies the prefab's own scale: a prefab scale of 2 with an object scale of 0.5 ends
		// at 1.
		obj.transform.localScale *= _fieldSetting.GetObjectScale();
		return obj;
	}

	/// <summary>
	/// ブロックを生成してフィールドに登録する (フィールド外なら null)
	/// </summary>
	public GameObject CreateAddFieldObject(BattlePrefab prefab, int x, int y)
	{
		if (_fieldSetting.IsOutOfField(x, y))
		{
			return null;
		}
		GameObject obj = CreateFieldObject(prefab, x, y);
		_fieldObjects.AddBlock(obj.GetComponent<BlockBase>(), x, y);
		return obj;
	}

	/// <summary>
	/// 敵を生成する (data.point はブロックの中心)
	/// </summary>
	protected EnemyBlock AddEnemyObject(EnemyData data, bool isBoss, bool isDisplayHp)
	{
		// An enemy without mEnemy produces no object, and InitFieldObjects ignores the null it
		// gets back.
		if (data.mEnemy == null)
		{
			return null;
		}
		GameObject obj = CreateFieldObject(BattlePrefab.ENEMY_BLOCK, data.point.x, data.point.y);
		EnemyBlock block = obj.GetComponent<EnemyBlock>();
		block.SetEnemyData(data, _fieldSetting.GetStageInfo().GetEnemyLevel(), isBoss, isDisplayHp, this as Field);
		block.Initialize(this as Field);

		// Registration uses the nearest cell from GetNearFieldPoint rather than data.point, and
		// there is no IsOutOfField check here as there is in CreateAddFieldObject.
		FieldPoint p = _fieldSetting.GetNearFieldPoint(block);
		_fieldObjects.AddBlock(block, p.x, p.y);
		return block;
	}

	/// <summary>
	/// ギミックを生成する
	/// </summary>
	protected GimmickBlock AddGimmickObject(GimmickData data)
	{
		GameObject obj = CreateAddFieldObject(BattlePrefab.GIMMICK_BLOCK, data.point.x, data.point.y);
		// A gimmick outside the field gets no object, so null is returned.
		if (obj == null)
		{
			return null;
		}
		GimmickBlock block = obj.GetComponent<GimmickBlock>();
		block.SetGimmickData(data);
		block.Initialize(this as Field);
		return block;
	}

	/// <summary>
	/// 床を生成する
	/// </summary>
	public void CreateNormalFloor(int x, int y, BattlePrefab prefab)
	{
		CreateFieldObject(prefab, x, y);
	}

	/// <summary>
	/// 壊れた壁の跡の床を生成する
	/// </summary>
	public void CreateBrokenWallFloor(int x, int y)
	{
		CreateNormalFloor(x, y, BattlePrefab.BROKEN_WALL_FLOOR);
	}

	/// <summary>
	/// 冷えた溶岩 (消えた引火フロアの跡) の床を生成する
	/// </summary>
	public void CreateColdLavaFloor(int x, int y)
	{
		CreateNormalFloor(x, y, BattlePrefab.COLD_LAVA_FLOOR);
	}
}
