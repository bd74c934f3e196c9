/*
 * Scrolls and pinch-zooms the stage map and moves parallax background layers along with it.
 * TouchScript transform gestures and mouse-wheel events only record positions and a pending scale
 * factor. Update applies that input through DragScroll once per frame, or lets the content coast
 * with decaying speed after release. Each movement is followed by FixContentPosition, which keeps
 * the scaled content covering the viewport. UpdateLayerPositions then offsets each back layer by a
 * smaller share of the content offset, sets the mask darkness and passes the visible height to the
 * ScrollObjectHandlers, whose panel callback calls Show.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TouchScript.Gestures;
using UnityEngine.EventSystems;

public class StageScroller : MonoBehaviour, IEventSystemHandler, IScrollHandler
{
	const float WINDOW_HEIGHT = 1334f;
	
	[SerializeField]
	Image _bgImage;
	
	[SerializeField]
	RectTransform _viewportTransform;
	
	[SerializeField]
	RectTransform _contentTransform;
	
	[SerializeField]
	RectTransform[] _backLayers;
	
	[SerializeField]
	RectTransform _stagePoints;

	[SerializeField]
	RectTransform _loadPoints;

	[SerializeField]
	Image _maskImage;

	Canvas _viewPortCanvas;
	
	/// <summary>
	/// Content position captured in Awake; layer parallax is computed from the content's offset
	/// relative to it.
	/// </summary>
	Vector2 _basePosition;
	
	float _maxStagePosition;
	
	bool _enable;
	
	ScrollObjectHandler[] _layerObjects;

	ScrollObjectHandler _loadObjects;
	
	ScrollObjectHandler _panelObjects;

	public RectTransform contentTransform { get { return _contentTransform; } }
	
	public RectTransform loadPoints { get { return _loadPoints; } }
	
	public RectTransform stagePoints  { get { return _stagePoints; } }
	
	public Sprite bgSprite { get { return _bgImage.sprite; } }
	
	static float MAX_SPEED = 5000f;
	static float MAX_SCALE = 1f;
	static float MIN_SCALE = 0.5f;
	/// <summary>
	/// _curScale is the current zoom of the content and layers, kept between MIN_SCALE and
	/// MAX_SCALE by DragScroll. _deltaScale collects zoom factors from gestures and the wheel until
	/// DragScroll resets it to 1.
	/// </summary>
	float _curScale = 0.75f;
	float _deltaScale = 1f;
	
	void Awake()
	{
		GetComponent<TransformGesture>().TransformStarted += OnTransformStarted;
		GetComponent<TransformGesture>().Transformed += OnTransformed;
		GetComponent<TransformGesture>().TransformCompleted += OnTransformCompleted;
		GetComponent<PressGesture>().Pressed += OnPressed;

		_basePosition = _contentTransform.anchoredPosition;
		_contentTransform.localScale = Vector3.one * _curScale;
		
		int tLayerCount = _backLayers.Length;
		_layerObjects = new ScrollObjectHandler[tLayerCount];
		for (int i = 0; i < tLayerCount; i++)
		{
			_layerObjects[i] = ScrollObjectHandler.create(_backLayers[i], 999, 667f, null);
		}
	}
	
	void Start()
	{
		_viewPortCanvas = TransformCalc.GetParentCanvas(transform as RectTransform);
		InitLayerPositions();
		UpdateLayerPositions();

		RectTransform bgTrans = _bgImage.transform as RectTransform;
		Canvas parentCanvas = TransformCalc.GetParentCanvas(bgTrans);
		// The background is moved to the parent canvas and made its first sibling, so it draws
		// first and no longer moves with this object.
		bgTrans.SetParent(parentCanvas.transform);
		bgTrans.SetAsFirstSibling();
	}
	
	public void SetHeight(float height)
	{
		Vector2 size = _contentTransform.sizeDelta;
		size.y = height;
		_contentTransform.sizeDelta = size;
	}
	
	public void SetMaxStagePanel(StagePanel panel)
	{
		// With no panel, the maximum stays at Single.MaxValue, so the mask computed in
		// UpdateLayerPositions keeps alpha 0.
		_maxStagePosition = Single.MaxValue;
		if (panel != null)
		{
			_maxStagePosition = (panel.transform as RectTransform).anchoredPosition.y;
		}
		UpdateLayerPositions();
	}
	
	public void UpdateObjectHandler()
	{
		_panelObjects = ScrollObjectHandler.create(_stagePoints, 1, 0f,
				(RectTransform t) => {
					StagePanel sp = t.GetComponent<StagePanel>();
					if( sp != null )sp.Show();
				}
		);
		_loadObjects = ScrollObjectHandler.create(_loadPoints, 1, 0f, null);
		
		FixContentPosition();
		UpdateLayerPositions();
	}
	
	public void SetCurrentStagePanel(StagePanel panel)
	{
		Vector2 pos = _contentTransform.anchoredPosition;
		Vector2 panelPos = (panel.transform as RectTransform).anchoredPosition;
		// Negates the panel position scaled by the zoom before clamping; e.g. a panel at y 2000
		// with scale 0.75 gives a content y of -1500.
		pos.y = -panelPos.y * _curScale;
		pos.x = -panelPos.x * _curScale;
		_contentTransform.anchoredPosition = pos;
		FixContentPosition();
		UpdateLayerPositions();
	}
	
	void InitLayerPositions()
	{
		int tLayerCount = _backLayers.Length;
		// Layer i gets the weight (n - i)^2 / n^2. With 3 layers the weights are 1, 4/9 and 1/9,
		// so the first layer follows the content fully and later layers follow less.
		int tSumNum = tLayerCount * tLayerCount;

		for (int i = 0; i < tLayerCount; i++)
		{
			int tNum = tLayerCount - i;
			float tScale = 1f * tNum * tNum / tSumNum;
			InitLayerPositions(_backLayers[i], tScale);
		}
	}
	
	void InitLayerPositions(RectTransform t, float scale)
	{
		// Positions are multiplied in place, so calling this more than once would shrink them
		// again; Start runs it once.
		t.anchoredPosition3D *= scale;
		foreach (RectTransform child in t)
		{
			InitLayerPositions(child, scale);
		}
	}
	
	void UpdateLayerPositions()
	{
		// A vertical bob of up to 15 units driven by _activeTime, added to every layer except the
		// first.
		Vector2 baseDelta = Vector2.up * Mathf.Sin(_activeTime) * 15f;
		int tLayerCount = _backLayers.Length;
		int tSumNum = tLayerCount * tLayerCount;

		for (int i = 0; i < tLayerCount; i++)
		{
			int tNum = tLayerCount - i;
			float tScale = 1f * tNum * tNum / tSumNum;
			
			Vector2 contentPos = _contentTransform.anchoredPosition - _basePosition;
			if (i > 0)
			{
				contentPos += baseDelta;
			}
			Vector2 newLayerPos = contentPos * tScale + _basePosition;
			_backLayers[i].anchoredPosition3D = newLayerPos;

			_layerObjects[i]
				.SetPosition(Mathf.Abs(newLayerPos.y) / _curScale, 667f / _curScale);
		}

		// Height is the content's vertical offset in unscaled units. Alpha stays 0 until height
		// exceeds the max panel y by 500, then ramps to 1 over the next 5000; e.g. 3000 above
		// gives (3000 - 500) / 5000 = 0.5.
		float height = Mathf.Abs(_contentTransform.anchoredPosition.y) / _curScale;
		float rate = height - _maxStagePosition;
		float alpha = Mathf.Max(0, Mathf.Min((rate - 500f) / 5000f, 1f));
		_maskImage.color = new Color(0, 0, 0, alpha);
		
		// These handlers stay null until UpdateObjectHandler has run.
		if (_panelObjects != null)
		{
			_panelObjects.SetPosition(height, 667f / _curScale);
		}
		if (_loadObjects != null)
		{
			_loadObjects.SetPosition(height, 667f / _curScale);
		}
	}
	
	public void SetEnableScroll(bool value)
	{
		// Only the transform gesture is switched; wheel input through OnScroll still sets
		// _scrolling.
		GetComponent<TransformGesture>().enabled = value;
	}
	
	void FixContentPosition() {
		Vector2 contentPos = _contentTransform.anchoredPosition;
		float viewportWidth = _viewportTransform.sizeDelta.x;
		float viewportHeight = _viewportTransform.sizeDelta.y;
		float sx = _contentTransform.sizeDelta.x * _curScale;
		float sy = _contentTransform.sizeDelta.y * _curScale;
		// Edges of the scaled content, found by applying the pivot. Each edge must reach at least
		// half the viewport size beyond the anchor point, or it is pulled back.
		float l = contentPos.x - sx * _contentTransform.pivot.x;
		float r = contentPos.x + sx * (1f - _contentTransform.pivot.x);
		float b = contentPos.y - sy * _contentTransform.pivot.y;
		float t = contentPos.y + sy * (1f - _contentTransform.pivot.y);
		
		if (l > -viewportWidth * 0.5f)
		{//fix left
			contentPos.x -= l + viewportWidth * 0.5f;
		}
		if (r < viewportWidth * 0.5f)
		{//fix right
			contentPos.x += viewportWidth * 0.5f - r;
		}
		if (b > -viewportHeight * 0.5f)
		{//fix bottom
			contentPos.y -= b + viewportHeight * 0.5f;
		}
		if (t < viewportHeight * 0.5f)
		{//fix top
			contentPos.y += viewportHeight * 0.5f - t;
		}
		_contentTransform.anchoredPosition = contentPos;
	}
	
	Vector2 _lastPos;
	Vector2 _nextPos;
	Vector2 _speed;
	bool _dragging;
	bool _scrolling;
	
	float _activeTime;
	
	void Update()
	{
		_activeTime += Time.deltaTime;
		// While dragging, the input replaces inertia completely.
		if (_dragging)
		{
			DragScroll();
			return;
		}
		// A wheel event is applied for one frame only.
		if (_scrolling) {
			DragScroll();
			_scrolling = false;
			return;
		}
		// Inertia loses 5% of its speed each frame until it drops to 1 unit per second or less;
		// e.g. 1000 falls below 1 after about 135 frames.
		if (_speed.magnitude > 1f)
		{
			Vector2 delta = _speed * Time.deltaTime;
			_contentTransform.anchoredPosition += delta;
			FixContentPosition();
			
			_speed *= 0.95f;
		}
		UpdateLayerPositions();
	}
	
	void DragScroll()
	{
		Vector2 pos = _contentTransform.anchoredPosition;
		Vector2 delta = _nextPos - _lastPos;
		Vector2 scaleDelta = Vector2.zero;
		// Movement per frame is capped at MAX_SPEED per second, which at 60 fps is about 83 units.
		float tMax = MAX_SPEED * Time.deltaTime;
		float tTempDeltaScale = _deltaScale;
		if (tTempDeltaScale != 1f)
		{
			float tTempScale = _curScale * tTempDeltaScale;
			if (tTempScale < MIN_SCALE)
			{
				tTempScale = MIN_SCALE;
			}
			if (tTempScale > MAX_SCALE)
			{
				tTempScale = MAX_SCALE;
			}
			// The step factor is recomputed after clamping; e.g. scale 0.6 with a pinch of 0.5
			// gives 0.3, which is clamped to 0.5, so the factor becomes 0.5 / 0.6, about 0.83.
			tTempDeltaScale = tTempScale / _curScale;
			// Shifts the content so the point under the finger stays in place while it scales
			// around its own position.
			scaleDelta = (_nextPos - pos) * (1f - tTempDeltaScale);
		}
		if (delta.magnitude > tMax)
		{
			delta *= tMax / delta.magnitude;
		}
		if (tTempDeltaScale != 1f)
		{
			_curScale *= tTempDeltaScale;
			_contentTransform.localScale = Vector3.one * _curScale;
			foreach (RectTransform layer in _backLayers)
			{
				// Back layers take the same zoom, so parallax offsets stay consistent with the
				// content.
				layer.localScale = Vector3.one * _curScale;
			}
		}
		_contentTransform.anchoredPosition += delta;
		_contentTransform.anchoredPosition += scaleDelta;
		FixContentPosition();
		
		_lastPos = _nextPos;
		// The last drag step becomes the release speed that Update decays as inertia.
		_speed = delta / Time.deltaTime;
		_deltaScale = 1f;
		
		UpdateLayerPositions();
	}
	
	Vector2 CalcScrollPosition(object sender)
	{
		TransformGesture gesture = sender as TransformGesture;
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(gesture.ScreenPosition);
		return TransformCalc.WorldPositionToCanvasPosition(_viewPortCanvas, worldPos);
	}
	
	Vector2 CalcScrollPosition(PointerEventData eventData)
	{
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(eventData.position);
		return TransformCalc.WorldPositionToCanvasPosition(_viewPortCanvas, worldPos);
	}

	void OnPressed(object sender, EventArgs e)
	{
		//スクロール速度ゼロにして指のコントロール下にする
		_speed = Vector2.zero;
	}
	
	void OnTransformStarted(object sender, EventArgs e)
	{
		// Both positions are set equal, so the first DragScroll call has no pan delta.
		_lastPos = _nextPos = CalcScrollPosition(sender);
		_dragging = true;
	}
	
	private void OnTransformed(object sender, System.EventArgs e) {
		_nextPos = CalcScrollPosition(sender);
		// Factors are multiplied, so several gesture updates within one frame combine into one
		// zoom step.
		_deltaScale *= (sender as TransformGesture).DeltaScale;
	}
	
	private void OnTransformCompleted(object sender, System.EventArgs e) {
		_dragging = false;
	}
	
	public void OnScroll(PointerEventData eventData) {
		_lastPos = _nextPos = CalcScrollPosition(eventData);
		// Each wheel unit zooms by 1%; e.g. a scrollDelta.y of 3 gives a factor of 1.03. Because
		// _lastPos equals _nextPos, the wheel zooms without panning.
		_deltaScale *= 1f + 0.01f * eventData.scrollDelta.y;
		_scrolling = true;
	}
}
