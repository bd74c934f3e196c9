using UnityEngine;

/// <summary>
/// 座標変換
/// </summary>
public static class TransformCalc
{
	/// <summary>
	/// Transform を RectTransform として取得
	/// </summary>
	public static RectTransform AsRectTransform(this Transform transform)
	{
		// Null when the transform is not a RectTransform.
		return transform as RectTransform;
	}

	/// <summary>
	/// 画面上の見た目の位置を変えずに、奥行き(z)を depth にしたワールド座標を求める
	/// </summary>
	public static Vector3 CalcTargetDepthPosition(Vector3 position, float depth)
	{
		// Camera.main is null when no camera is tagged MainCamera.
		Camera camera = Camera.main;
		Vector3 screenPos = camera.WorldToScreenPoint(position);
		// Screen z is distance along the view, so the result has z = depth only while the camera
		// looks straight along +z.
		screenPos.z = depth - camera.transform.position.z;
		return camera.ScreenToWorldPoint(screenPos);
	}

	/// <summary>
	/// 親をたどって Canvas を取得
	/// </summary>
	public static Canvas GetParentCanvas(RectTransform rectTransform)
	{
		return rectTransform.GetComponentInParent<Canvas>();
	}

	/// <summary>
	/// スクリーン座標を Canvas 上の座標(中心原点)に変換
	/// </summary>
	public static Vector2 ScreenPointToCanvasPosition(Canvas canvas, Vector2 screenPos)
	{
		Vector2 position;
		// The origin is the canvas pivot, so it is the center only with a centered pivot.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, screenPos, canvas.worldCamera, out position);
		return position;
	}

	/// <summary>
	/// ワールド座標を Canvas 上の座標(中心原点)に変換
	/// </summary>
	public static Vector2 WorldPositionToCanvasPosition(Canvas canvas, Vector3 worldPos)
	{
		Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
		return ScreenPointToCanvasPosition(canvas, screenPos);
	}
}
