// Stand-in for NGUI's UIAnchor (NGUI widget library): puts its object at a side (or the centre) of the view of the camera that sees it.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Side side = Side.Center;

	/// <summary>
	/// Runs once, in the first frame, then disables itself (the screen does not change size).
	/// </summary>
	protected void Update()
	{
		Camera cam = UICamera.FindCameraForLayer(gameObject.layer);
		if (cam == null) return;
		float x = 0.5f, y = 0.5f;
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) x = 0f;
		if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight) x = 1f;
		if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) y = 0f;
		if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight) y = 1f;
		Vector3 w = cam.ScreenToWorldPoint(new Vector3(x * Screen.width, y * Screen.height, 0f));
		transform.position = new Vector3(w.x, w.y, transform.position.z);
		enabled = false;
	}
}
