/*
 * Prepares the stage field when its object wakes. It builds a FieldSetting from the serialized
 * collider and camera, shows the shared static background sprite, sets physics gravity and places
 * field objects. When the stage is won by killing the boss, it also spawns the bosses.
 * STAGE_BG_SPRITE must be assigned before Awake runs.
 */
using UnityEngine;

public class FieldImage : FieldBase
{
	public static Sprite STAGE_BG_SPRITE;

	[SerializeField]
	private BoxCollider2D _fieldCollider;

	[SerializeField]
	private Camera _textureCamera;

	[SerializeField]
	private SpriteRenderer _fieldBg;

	public override Transform fieldObjectsTransform
	{
		get { return transform; }
	}

	private void Awake()
	{
		_fieldSetting = new FieldSetting(_fieldCollider, _textureCamera);
		_fieldBg.sprite = STAGE_BG_SPRITE;

		InitFieldSetting();

		InitFieldObjects();

		//ボスはここで生成
		VictoryConditions victoryConditions = _fieldSetting.GetStageInfo().GetVictoryConditions();

		// Bosses are added only on KILL_BOSS stages that have boss data, each with both flags set
		// to true.
		if (victoryConditions == VictoryConditions.KILL_BOSS && _fieldSetting.HasBoss())
		{
			EnemyData[] datas = _fieldSetting.GetBossDatas();

			foreach (var enemyData in datas)
			{
				AddEnemyObject(enemyData, true, true);
			}
		}
	}

	private void InitFieldSetting()
	{
		//重力を設定する
		//  ローカル空間での重力の向きを定義して回転
		Physics.gravity = BattleSetting.OBJECT_QUATERNION_3D * new Vector3(0, 0, 9.81f);
	}

}
