/*
 * Fixed set of named battle prefabs, each carrying a Resources path. The private constructor
 * registers every instance in the shared list as the static fields are initialized. Iterating that
 * list therefore visits all nineteen entries in declaration order.
 */
using System.Collections.Generic;

/// <summary>
/// バトルで使うプレハブの定義
/// </summary>
public class BattlePrefab
{
	/// <summary>
	/// This list must stay above the entries. Static fields initialize in textual order, so if it
	/// were declared after them, each constructor's Add would run on a null list and the type
	/// initializer would fail.
	/// </summary>
	public static readonly List<BattlePrefab> all = new List<BattlePrefab>();

	public static readonly BattlePrefab BALL				= new BattlePrefab("Prefabs/Battle/Ball");
	public static readonly BattlePrefab ALICE_BOMB			= new BattlePrefab("Prefabs/Battle/AliceBomb");
	public static readonly BattlePrefab SPARK				= new BattlePrefab("Prefabs/Battle/Spark");
	public static readonly BattlePrefab ADD_ENERGY_EFFECT	= new BattlePrefab("Prefabs/Battle/AddEnergyEffect");
	public static readonly BattlePrefab ADD_RANGE_EFFECT	= new BattlePrefab("Prefabs/Battle/AddRangeEffect");
	public static readonly BattlePrefab CARD_GATE			= new BattlePrefab("Prefabs/Battle/CardGate");
	public static readonly BattlePrefab CARD_BLOCK			= new BattlePrefab("Prefabs/Battle/CardBlock");
	public static readonly BattlePrefab ITEM_GATE			= new BattlePrefab("Prefabs/Battle/ItemGate");
	public static readonly BattlePrefab MARKER				= new BattlePrefab("Prefabs/Battle/Marker");
	public static readonly BattlePrefab ENEMY_BLOCK			= new BattlePrefab("Prefabs/Battle/EnemyBlock");
	public static readonly BattlePrefab GIMMICK_BLOCK		= new BattlePrefab("Prefabs/Battle/GimmickBlock");
	public static readonly BattlePrefab INVALID_BLOCK		= new BattlePrefab("Prefabs/Battle/InvalidBlock");
	public static readonly BattlePrefab ENERGY_BLOCK		= new BattlePrefab("Prefabs/Battle/EnergyBlock");
	public static readonly BattlePrefab ITEM_BLOCK			= new BattlePrefab("Prefabs/Battle/ItemBlock");
	public static readonly BattlePrefab NORMAL_FLOOR_FLAT	= new BattlePrefab("Prefabs/Battle/NormalFloorFlat");
	public static readonly BattlePrefab BROKEN_WALL_FLOOR	= new BattlePrefab("Prefabs/Battle/BrokenWallFloor");
	public static readonly BattlePrefab COLD_LAVA_FLOOR		= new BattlePrefab("Prefabs/Battle/ColdLavaFloor");
	public static readonly BattlePrefab MISSION_START		= new BattlePrefab("Prefabs/Battle/MissionStart");
	public static readonly BattlePrefab MISSION_FAILED		= new BattlePrefab("Prefabs/Battle/MissionFailed");

	/// <summary>
	/// Resources のパス
	/// </summary>
	public readonly string path;

	private BattlePrefab(string path)
	{
		this.path = path;
		// Registration happens here, so a new entry declared as a static field joins the list
		// without any further code.
		all.Add(this);
	}
}
