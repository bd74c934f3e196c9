/*
 * Maps between field cell coordinates and world and screen positions, and passes through data of
 * the current stage. The constructor loads the current stage, falling back to a random one when
 * loading returns null. CalcFieldParams then computes, once, the cell spacing, the world base
 * point of cell (0,0) and two screen reference points. GetGridPosition, GetNearFieldPoint and
 * GetWorldPosition all rely on those cached values. The grid is tilted 30 degrees: each row step
 * goes up by cos 30 and back by sin 30 of the 1.28 cell size.
 */
using UnityEngine;

/// <summary>
/// Field内のマスの状態を管理するクラス
/// </summary>
public class FieldSetting
{
	/// <summary>
	/// フィールドのマスの状態
	/// </summary>
	public enum FieldAttribute{
		/// <summary>
		/// Stage attribute values are cast straight to this enum.
		/// </summary>
		INVALID	= 0,			//なし
		FREE	= 1,			//通常
	}

    private float UNIT_SIZE = 1.28f; //マスのサイズ

    private Vector2 centerPos;
    private StageInfoBase stageInfo;
    private StageFileInfo stageFileInfo;

    private Camera _camera;
    private Vector3 basePos;
    private float lineWidth;
    private float lineHeight;
    private float lineDepth;
    private Vector3 screenBase;
    private Vector3 screenDiff;
    private float _fieldBaseDistance;

    /// <summary>
    /// FieldSettingオブジェクトを生成
    /// </summary>
    public FieldSetting(BoxCollider2D fieldCollider, Camera camera)
    {
        _camera = camera;

        Transform fieldTransform = GameObject.FindGameObjectWithTag(TagName.Field.ToString()).transform;

        float cameraZ = camera.transform.position.z;
        _fieldBaseDistance = cameraZ - fieldTransform.position.z;
        // Scales the collider offset from the collider's depth to the field's depth: a camera at z
        // -10, the field at 0 and the collider at -5 give 10/5 = 2.
        float distanceNorm = _fieldBaseDistance / (cameraZ - fieldCollider.transform.position.z);

        //フィールドのローカル中心座標
        centerPos = fieldCollider.offset * distanceNorm;

        //ステージ
        StageFileInfo currentStageInfo = StageInfoFunc.GetCurrentStageInfo();
        stageInfo = StageInfoDatabase.LoadStageInfo(currentStageInfo);
        if (stageInfo != null){
            // stageFileInfo is set only here, so for a random stage it stays null, which
            // isEditMode and GetStageFileInfo pass on.
            stageFileInfo = currentStageInfo;
            Debug.Log("LoadStage:" + currentStageInfo.fileName);
        } else {
            //ランダムステージを生成する
            StageInfoFunc.ResetCurrentStageInfo();
            stageInfo = new StageRandom();
            Debug.Log("RandomStage");
        }

        //この計算はyほぼ固定なので最初に一回計算すればOK
        CalcFieldParams();
    }

    /// <summary>
    /// StageInfo取得
    /// </summary>
    public StageInfoBase GetStageInfo()
    {
        return stageInfo;
    }

    /// <summary>
    /// StageInfoのファイル情報を取得する
    /// </summary>
    public StageFileInfo GetStageFileInfo()
    {
        return stageFileInfo;
    }

    /// <summary>
    /// エディットモード
    /// </summary>
    public bool isEditMode{
        get{ return DebugObject.IsEditMode(stageFileInfo); }
    }

    /// <summary>
    /// 列数
    /// </summary>
    public int cols{
        get { return GetColumns(); }
    }

    /// <summary>
    /// 行数
    /// </summary>
    public int rows{
        get { return GetRows(); }
    }

    /// <summary>
    /// 列数を取得
    /// </summary>
	public int GetColumns()
    {
        int[,] attributes = stageInfo.GetStageAttributes();

        // Attributes are indexed [row, column], so dimension 1 counts columns. They are fetched
        // from the stage info on every call.
        return attributes.GetLength(1); //列数
    }

    /// <summary>
    /// 行数を取得
    /// </summary>
    public int GetRows()
    {
        int[,] attributes = stageInfo.GetStageAttributes();

        return attributes.GetLength(0); //行数
    }

	/// <summary>
	/// 指定座標のマスのタイプを取得
	/// </summary>
	public FieldSetting.FieldAttribute GetFieldAttribute(int x, int y)
	{
        int[,] attributes = stageInfo.GetStageAttributes();

	    // Indexed [y, x], with no bounds check here.
	    int val = attributes[y, x];

	    return (FieldSetting.FieldAttribute)val;
	}

    /// <summary>
    /// ボムの数を返す
    /// </summary>
    public int GetBombNum()
    {
        return stageInfo.GetBombNum();
    }

    /// <summary>
    /// 敵データを取得
    /// </summary>
    public EnemyData[] GetEnemyDatas()
    {
        return stageInfo.GetEnemyDatas();
    }

    /// <summary>
    /// ボスの敵データを取得
    /// </summary>
    public EnemyData[] GetBossDatas()
    {
        return stageInfo.GetBossDatas();
    }

    /// <summary>
    /// ボス戦かどうかを返す
    /// </summary>
    public bool HasBoss()
    {
        return stageInfo.HasBoss();
    }

    /// <summary>
    /// ギミックデータを取得
    /// </summary>
    public GimmickData[] GetGimmickDatas()
    {
        return stageInfo.GetGimmickDatas();
    }

    /// <summary>
    /// 1マスの横幅を取得
    /// </summary>
    public float GetLineWidth()
    {
        return lineWidth;
    }

    /// <summary>
    /// 1マスの縦幅を取得
    /// </summary>
    public float GetLineHeight()
    {
        return lineHeight;
    }

    /// <summary>
    /// フィールド中心座標を取得
    /// </summary>
    public Vector2 GetCenterPosition()
    {
        return centerPos;
    }


    /// <summary>
    /// 座標がフィールドの範囲外かどうか
    /// </summary>
    public bool IsOutOfField(int x, int y)
    {
        return IsOutOfField(x, y, 1, 1);
    }

    /// <summary>
    /// 座標がフィールドの範囲外かどうか
    /// </summary>
    public bool IsOutOfField(int x, int y, int width, int height)
    {
        if (x < 0 || y < 0){
            return true;
        }

        // Checks the far edge of the whole rectangle: x 3 with width 2 fits 5 columns (3 + 2 = 5)
        // but not 4.
        if (x + width > GetColumns()){
            return true;
        }

        if (y + height > GetRows()){
            return true;
        }

        return false;
    }


    /// <summary>
    /// 指定座標のワールド座標を求める
    /// </summary>
    public Vector3 GetGridPosition(FieldPoint p)
    {
        return GetGridPosition(p.x, p.y, 0);
    }

    /// <summary>
    /// 指定座標のワールド座標を求める
    /// </summary>
    public Vector3 GetGridPosition(float x, float y)
    {
        return GetGridPosition(x, y, 0);
    }

    /// <summary>
    /// 指定座標のワールド座標を求める
    /// </summary>
	public Vector3 GetGridPosition(Vector3 p)
    {
        return GetGridPosition(p.x, p.y, p.z);
    }

    /// <summary>
    /// 指定座標のワールド座標を求める
    /// </summary>
    public Vector3 GetGridPosition(float x, float y, float z)
    {
        // Each row moves up by lineHeight and away by lineDepth, so higher rows are farther from
        // the camera.
        Vector3 pos = basePos + new Vector3(x * lineWidth, y * lineHeight, y * lineDepth);

        if (z != 0)
        {
            float sin = Mathf.Sin(30.0f * Mathf.Deg2Rad);
            float cos = Mathf.Cos(30.0f * Mathf.Deg2Rad);

            // z raises the point along the tilted plane's normal: z 0.2 adds 1.28 * 0.2 * 0.5 =
            // 0.128 to y and subtracts about 0.222 from z.
            pos.y += UNIT_SIZE * z * sin;
            pos.z += -UNIT_SIZE * z * cos;
        }

        return pos;
    }


    /// <summary>
    /// 指定座標に一番近いフィールド座標を求める
    /// </summary>
    public FieldPoint GetNearFieldPoint(Vector2 pos)
    {
        return GetNearFieldPoint(pos, 1, 1);
    }

    /// <summary>
    /// block 座標に一番近いフィールド座標を求める
    /// </summary>
    public FieldPoint GetNearFieldPoint(BlockBase block)
    {
        Vector2 pos = block.transform.position;

        return GetNearFieldPoint(pos, block.width, block.height);
    }

    /// <summary>
    /// 指定座標に一番近いフィールド座標を求める
    /// </summary>
    private FieldPoint GetNearFieldPoint(Vector2 pos, int width, int height)
    {
        FieldPoint p = new FieldPoint();
        // Inverts the x/y part of GetGridPosition and shifts by half the extra size, so a block's
        // center maps to its lowest cell: width 2 at 1.5 cells from the base gives 1.5 - 0.5 = 1.
        // Depth is ignored.
        p.x = (int)Mathf.Round((pos.x - basePos.x) / lineWidth - (width - 1) * 0.5f);
        p.y = (int)Mathf.Round((pos.y - basePos.y) / lineHeight - (height - 1) * 0.5f);
        return p;
    }


    /// <summary>
    /// 指定座標のワールド座標を求める
    /// </summary>
    public Vector3 GetWorldPosition(Vector2 screenPosition)
    {
        // Screen-y length of one row step, taken from the points computed in CalcFieldParams.
        float screenDistance = screenDiff.y - screenBase.y;
        float distance = screenPosition.y - screenBase.y;

        // Turns the screen height into rows and then into extra depth, e.g. two row steps up the
        // screen add 2 * lineDepth.
        float gridDistance = distance / screenDistance * lineDepth;

        Vector3 p = screenPosition;
        // ScreenToWorldPoint takes z as the distance from the camera, so this is the base plane's
        // distance plus the row depth.
        p.z = (basePos.z - _camera.transform.position.z) + gridDistance;

        return _camera.ScreenToWorldPoint(p);
    }

    public float GetObjectScale()
    {
        return 1.0f;
    }


    /// <summary>
    /// フィールド情報から、スタートするブロックの座標を取得
    /// </summary>
    public FieldPoint GetStartPoint()
    {
        return stageInfo.GetStartPoint();
    }

    /// <summary>
    /// フィールドのパラメータを計算
    /// </summary>
    private void CalcFieldParams()
    {
        int cols = GetColumns();
        int lines = GetRows();

        float sin = Mathf.Sin(30f * Mathf.Deg2Rad);
        float cos = Mathf.Cos(30f * Mathf.Deg2Rad);

        float u = UNIT_SIZE;

        lineWidth = u;
        lineHeight = u * cos;
        lineDepth = u * sin;

        float baseX = centerPos.x - (cols - 1) * lineWidth * 0.5f;
        // Centers the grid on centerPos: with 5 columns the base x is 2 * 1.28 = 2.56 left of
        // center.
        float baseY = centerPos.y - (lines - 1) * lineHeight * 0.5f;

        float cameraZ = _camera.transform.position.z;
        // Larger stages sit farther from the camera: the field's camera distance is scaled by 0.8
        // times the larger of cols/5 and rows/5, so a 5 by 5 stage gets 0.8 and 10 columns get
        // 1.6.
        float baseZ = cameraZ - _fieldBaseDistance * Mathf.Max(1.0f * cols / 5, 1.0f * lines / 5) * 0.8f;

        //ワールド座標系ベースポイント
        basePos = new Vector3(baseX, baseY, baseZ);

        //スクリーン座標系のベースポイント
        //ワールドの座標軸と、スクリーンの座標軸が異なるので、^スクリーンの二乗距離は使えない
        Vector3 p = new Vector3(0, lineHeight, lineDepth);

        screenDiff = _camera.WorldToScreenPoint(basePos + p);
        screenBase = _camera.WorldToScreenPoint(basePos);
    }

    public MStageType mStageType{
        // Looks the stage type up in master data by the stage's type id each time it is read.
        get{ return MasterData.GetMStageType(stageInfo.GetStageTypeId()); }
    }
}
