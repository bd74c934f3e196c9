/*
 * Draws a moving dotted guide along a path of field cells and puts a marker at its end.
 * SetPointList turns each PointAndDir into a slightly offset world position and stamps it with the
 * path length travelled so far. It stores that array and the total length, which every dot reads.
 * It then sizes a pool of dots to one per half unit of path, reusing, creating or hiding entries,
 * and staggers their start times evenly. Each frame, Update moves every active dot, which loops
 * along the path by interpolating between the two stored points around its time.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 設置予定のブロックのガイドラインを管理するクラス
/// </summary>
public class GuideLine : MonoBehaviour {
    /// <summary>
    /// Height above the grid, passed as the z argument of GetGridPosition so the line sits raised
    /// off the cells.
    /// </summary>
    private float LineZ = 0.2f;
    /// <summary>
    /// Path length per dot: the dot count is the total length divided by this, truncated.
    /// </summary>
    private float TIME_PER_POINT  = 0.5f;

    [SerializeField]
    private GameObject _guideTop;

    [SerializeField]
    private GameObject _guideLinePoint;

    Field _field;

    List<GuideLineDot> _guideLinePool;

    /// <summary>
    /// A path vertex. time is the cumulative x/y distance from the first vertex, and rotation faces
    /// along the segment that ends here.
    /// </summary>
    class AnimatePoint
    {
        public float time;
        public Vector3 point;
        public Quaternion rotation;
    }

    private AnimatePoint[] animatePoints;
    private float totalTime;

    public class GuideLineDot
    {
        public GuideLine parent;
        public GameObject gameObject;
        public float currentTime;

        public void Update(float deltaTime)
        {
            if (gameObject.activeSelf == false){
                return;
            }

            currentTime += deltaTime;
            // Wraps back to the path start so each dot keeps cycling; all dots share the same
            // totalTime.
            if (currentTime > parent.totalTime){
                currentTime -= parent.totalTime;
            }

            AnimatePoint pointPrev = null;
            foreach (var point in parent.animatePoints)
            {
                // The loop stops at the first vertex after the start whose time is at least
                // currentTime, so that vertex and the one before it bracket the dot. If none
                // qualifies, the dot keeps its last position.
                if (pointPrev == null || point.time < currentTime){
                    pointPrev = point;
                    continue;
                }

                float t0 = pointPrev.time;
                float dt = point.time - t0;
                // Fraction through the segment, e.g. vertices at 1.0 and 2.0 with currentTime 1.25
                // give t = 0.25.
                float t = (currentTime - t0) / dt;

                Vector3 p0 = pointPrev.point;
                Vector3 p1 = point.point - pointPrev.point;
                Vector3 p = p1 * t + p0;

                gameObject.transform.position = p;
                // Takes the end vertex's rotation, so the first vertex's rotation, which is never
                // set, is never read.
                gameObject.transform.localRotation = point.rotation;
                break;
            }
        }
    }

    void Awake()
    {
        _field = GameObject.FindGameObjectWithTag(TagName.Field.ToString()).GetComponent<Field>();
        _guideLinePool = new List<GuideLineDot>();
        // The template stays hidden; only its clones are shown.
        _guideLinePoint.SetActive(false);
    }

    void Update()
    {
        float deltaTime = Time.deltaTime;

        foreach (var point in _guideLinePool){
            point.Update(deltaTime);
        }
    }
    
    /// <summary>
    /// ガイドラインを設定
    /// </summary>
	public void SetPointList(List<PointAndDir> pointList)
    {
        float time = 0f;
        List<AnimatePoint> animatePointList = new List<AnimatePoint>();
        float lastAngle = 0f;
        foreach (var point in pointList)
        {
            if (animatePointList.Count == 0)
            {
                AnimatePoint animatePoint = new AnimatePoint();
                animatePoint.time = time;
                animatePoint.point = getPosition(point);
                animatePointList.Add(animatePoint);
            }
            else
            {
                Vector2 a = animatePointList[animatePointList.Count - 1].point;
                Vector2 b = getPosition(point);
                Vector2 d = b - a;
                // Time is measured in x and y only, because the Vector2 conversion drops z.
                time += d.magnitude;
                // Vector2.Angle is unsigned (0 to 180), so it is negated for rightward moves: up
                // gives 0, right -90, left 90, down 180.
                float angle = Vector2.Angle(d, Vector2.up) * (d.x > 0 ? -1 : 1);
                AnimatePoint animatePoint = new AnimatePoint();
                animatePoint.time = time;
                animatePoint.point = getPosition(point);
                animatePoint.rotation = Quaternion.Euler(BattleSetting.OBJECT_ANGLE_3D, 0f, angle);
                animatePointList.Add(animatePoint);
                lastAngle = angle;
            }
        }

        if (animatePointList.Count > 0)
        {
            // With a single point, the marker sits on it with angle 0.
            _guideTop.transform.position = animatePointList[animatePointList.Count - 1].point;
            _guideTop.transform.rotation = Quaternion.Euler(BattleSetting.OBJECT_ANGLE_3D, 0f, lastAngle);
            _guideTop.transform.localScale = Vector3.one * 0.8f;
        }

        totalTime = time;
        animatePoints = animatePointList.ToArray();
        

        //直線に必要な点の個数を再計算
        int currentPointNum = _guideLinePool.Count;
        // A total length of 2.3 gives 4 dots; a path under 0.5 gives none, and every pooled dot is
        // hidden.
        int newPointNum = (int)(time / TIME_PER_POINT);

        for (int i = 0; i < newPointNum; i++)
        {
            GuideLineDot dot = null;
            if (currentPointNum > i){
                dot = _guideLinePool[i];
                dot.gameObject.SetActive(true);
            } else {
                GameObject obj = Instantiate(_guideLinePoint);
                obj.transform.parent = transform;
                obj.SetActive(true);
                dot = new GuideLineDot();
                dot.gameObject = obj;
                dot.parent = this;
                _guideLinePool.Add(dot);
            }

            // Spreads the dots evenly: length 2.3 with 4 dots starts them at 0, 0.575, 1.15 and
            // 1.725. There is no division by zero, because the loop doesn't run when newPointNum
            // is 0.
            dot.currentTime = i * time / newPointNum;
        }

        // Entries beyond the new count are hidden, not destroyed, so later calls can reuse them.
        for (int i = newPointNum; i < currentPointNum; i++)
        {
            _guideLinePool[i].gameObject.SetActive(false);
        }
    }

    Vector3 getPosition(PointAndDir point)
    {
        var ox = 0.1f;
        float x = point.point.x;
        float y = point.point.y;

        // Shifts the cell coordinate by 0.1 across the direction: TOP adds to x, RIGHT subtracts
        // from y, BOTTOM subtracts from x and LEFT adds to y. Any other value leaves it unshifted.
        switch (point.dir){
            case Direction.TOP:
                x += ox;
                break;
            case Direction.RIGHT:
                y -= ox;
                break;
            case Direction.BOTTOM:
                x -= ox;
                break;
            case Direction.LEFT:
                y += ox;
                break;
        }

        return _field.setting.GetGridPosition(x, y, LineZ);
    }
}
