/*
 * Battle-wide constants: the 3D tilt for field objects and the battle rule in force.
 */
using UnityEngine;

public class BattleSetting
{
    /// <summary>
	/// 3D時の回転角度
	/// </summary>
	public const float OBJECT_ANGLE_3D = 30f;
	/// <summary>
	/// 3D時の回転Quaternion
	/// </summary>
	public static readonly Quaternion OBJECT_QUATERNION_3D = Quaternion.Euler(OBJECT_ANGLE_3D, 0, 0);

    public enum BattleRule {
        COMBO,
        ENERGY,
    }

    public static BattleRule battleRule {
        get {
            // Hard-coded, so COMBO is never selected here.
            return BattleRule.ENERGY;
        }
    }

}
