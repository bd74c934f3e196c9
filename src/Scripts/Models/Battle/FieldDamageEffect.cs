/// <summary>
/// 爆発ダメージの演出設定 (エフェクト・SE・遅延時間)
/// </summary>
public class FieldDamageEffect
{
	/// <summary>中心のエフェクト</summary>
	public FieldGridEffect mainEffect;
	/// <summary>範囲のエフェクト</summary>
	public FieldGridEffect subEffect;
	/// <summary>中心の爆発SE</summary>
	public SeDefine mainSeExplode;
	/// <summary>範囲の爆発SE</summary>
	public SeDefine subSeExplode;
	/// <summary>中心SEまでの遅延</summary>
	public float mainSeDelay;
	/// <summary>範囲エフェクト開始までの遅延</summary>
	public float subEffectDelay;
	/// <summary>中心から1マス離れるごとの遅延</summary>
	public float subDistanceDelay;
	/// <summary>ダメージを与えるまでの遅延</summary>
	public float damageDelay;
	/// <summary>地揺れの強さ (0 なら揺れない)</summary>
	public float groundShakeLevel;
	/// <summary>ボールが次に動けるまでの時間</summary>
	public float waitActionTime;

	/// <summary>
	/// 爆発の種類から演出設定を作る
	/// </summary>
	public static FieldDamageEffect Create(Ball.ExplodeType type)
	{
		// Picks a fixed set of timings and effects for each explosion type. From EXPLODE2 to
		// EXPLODE4 the damage delay, shake level and wait time all grow: damage at 0.3, 0.4 and
		// 0.6 s, shake at 0.1, 0.3 and 0.5, wait at 0.8, 1.0 and 1.5 s.
		switch (type)
		{
			case Ball.ExplodeType.EXPLODE2:
				return new FieldDamageEffect {
					mainEffect = FieldGridEffect.EXPLODE2, subEffect = FieldGridEffect.EXPLODE2,
					mainSeExplode = SeDefine.EXPLODE3, subSeExplode = SeDefine.EXPLODE_FLOOR,
					mainSeDelay = 0.1f, subEffectDelay = 0.1f, subDistanceDelay = 0.1f,
					damageDelay = 0.3f, groundShakeLevel = 0.1f, waitActionTime = 0.8f,
				};
			case Ball.ExplodeType.EXPLODE3:
				return new FieldDamageEffect {
					mainEffect = FieldGridEffect.EXPLODE3, subEffect = FieldGridEffect.EXPLODE2,
					mainSeExplode = SeDefine.EXPLODE3, subSeExplode = SeDefine.EXPLODE_FLOOR,
					mainSeDelay = 0.2f, subEffectDelay = 0.1f, subDistanceDelay = 0.1f,
					damageDelay = 0.4f, groundShakeLevel = 0.3f, waitActionTime = 1.0f,
				};
			// The largest type pairs its main effect with the EXPLODE3 effect for the surrounding
			// cells and doubles the sub-effect delay to 0.2 s.
			case Ball.ExplodeType.EXPLODE4:
				return new FieldDamageEffect {
					mainEffect = FieldGridEffect.EXPLODE4, subEffect = FieldGridEffect.EXPLODE3,
					mainSeExplode = SeDefine.EXPLODE4, subSeExplode = SeDefine.EXPLODE_FLOOR,
					mainSeDelay = 0.3f, subEffectDelay = 0.2f, subDistanceDelay = 0.1f,
					damageDelay = 0.6f, groundShakeLevel = 0.5f, waitActionTime = 1.5f,
				};
			// Thunder sets no sub sound, no SE or sub-effect delay and no shake, so those fields
			// keep their defaults of null or 0. Its spread is 0.05 s per cell, half the 0.1 s used
			// by the other types.
			case Ball.ExplodeType.THUNDER:
				return new FieldDamageEffect {
					mainEffect = FieldGridEffect.THUNDER_FLOOR, subEffect = FieldGridEffect.THUNDER_FLOOR,
					mainSeExplode = SeDefine.THUNDER_FLOOR,
					subDistanceDelay = 0.05f,
					damageDelay = 0.2f, waitActionTime = 0.8f,
				};
			// Any other type gets a minimal set: only a main effect and a main sound, with no sub
			// effect, sub sound or shake.
			default:
				return new FieldDamageEffect {
					mainEffect = FieldGridEffect.EXPLODE2,
					mainSeExplode = SeDefine.EXPLODE_FLOOR,
					subDistanceDelay = 0.1f,
					damageDelay = 0.2f, waitActionTime = 0.5f,
				};
		}
	}
}
