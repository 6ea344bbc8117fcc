// Stand-in for NGUI's UIScrollView (NGUI widget library): a dragged panel moves sideways with the touch, its clip offset the opposite way.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	/// <summary>
	/// Moves the panel by a touch movement given in screen pixels. The project's scroll views page
	/// sideways, so only x moves; the page snapping is the project's own (it runs once the touch ends).
	/// </summary>
	public void Drag(Vector2 delta)
	{
		Camera cam = UICamera.FindCameraForLayer(gameObject.layer);
		if (!enabled || cam == null) return;
		Vector3 a = cam.ScreenToWorldPoint(Vector3.zero);
		Vector3 b = cam.ScreenToWorldPoint(new Vector3(delta.x, delta.y, 0f));
		Transform parent = transform.parent;
		if (parent != null)
		{
			a = parent.InverseTransformPoint(a);
			b = parent.InverseTransformPoint(b);
		}
		float dx = b.x - a.x;
		transform.localPosition = transform.localPosition + new Vector3(dx, 0f, 0f);
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = new Vector2(panel.clipOffset.x - dx, panel.clipOffset.y);
	}
}
