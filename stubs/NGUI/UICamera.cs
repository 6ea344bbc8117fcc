// Stand-in for NGUI's UICamera (NGUI widget library): turns the primary touch (or mouse button 0) into OnPress/OnClick/OnDrag on the top collider under it, only while the project's Input.enabled is true.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	private static List<UICamera> list = new List<UICamera>();

	// The touch, kept across frames; one UICamera (the first) reads it for all.
	private static bool mDown = false;
	private static Vector2 mLast;
	private static Vector2 mPressPos;
	private static GameObject mPressed;
	private static bool mMovedFar = false;

	// A touch that travels farther than this (pixels) is a drag, and its release is no click.
	private const float clickThreshold = 40f;

	/// <summary>
	/// The camera of the first enabled UICamera.
	/// </summary>
	public static Camera mainCamera
	{
		get { return (list.Count > 0) ? list[0].GetComponent<Camera>() : null; }
	}

	protected void OnEnable()
	{
		list.RemoveAll(c => c == null);
		if (list.Count == 0)
		{
			mDown = false;
			mPressed = null;
		}
		list.Add(this);
	}

	protected void OnDisable()
	{
		list.Remove(this);
	}

	protected void Update()
	{
		list.RemoveAll(c => c == null);
		if (list.Count == 0 || list[0] != this) return;

		bool down;
		Vector2 pos;
		if (UnityEngine.Input.touchCount > 0)
		{
			Touch t = UnityEngine.Input.GetTouch(0);
			pos = t.position;
			down = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
		}
		else
		{
			pos = UnityEngine.Input.mousePosition;
			down = UnityEngine.Input.GetMouseButton(0);
		}

		bool began = down && !mDown;
		bool moved = down && mDown && pos != mLast;
		bool ended = !down && mDown;
		Vector2 delta = pos - mLast;
		mDown = down;
		mLast = pos;

		// The app-wide lock: nothing is delivered, and a press under way is dropped.
		if (!Input.enabled)
		{
			mPressed = null;
			return;
		}

		if (began)
		{
			mPressed = Raycast(pos);
			mPressPos = pos;
			mMovedFar = false;
			if (mPressed != null) mPressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		else if (moved && mPressed != null)
		{
			if ((pos - mPressPos).magnitude > clickThreshold) mMovedFar = true;
			mPressed.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		}
		else if (ended && mPressed != null)
		{
			GameObject go = mPressed;
			mPressed = null;
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (go != null && !mMovedFar && Raycast(pos) == go) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// The top object under a screen point: among the enabled colliders on active objects that an
	/// enabled UICamera's camera sees, the one of the highest UIPanel depth, then UIWidget depth,
	/// then the nearest.
	/// </summary>
	private static GameObject Raycast(Vector2 screen)
	{
		Collider[] cols = Object.FindObjectsOfType<Collider>();
		GameObject best = null;
		int bestPanel = 0, bestWidget = 0;
		float bestZ = 0f;
		foreach (UICamera uc in list)
		{
			Camera cam = uc.GetComponent<Camera>();
			if (cam == null || !cam.enabled) continue;
			Vector3 world = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0f));
			List<GameObject> hits = new List<GameObject>();
			foreach (Collider c in cols)
			{
				BoxCollider box = c as BoxCollider;
				if (box != null && c.enabled && Inside(c.transform, world, box.center, box.size)) hits.Add(c.gameObject);
			}
			foreach (GameObject go in hits)
			{
				if (!go.activeInHierarchy || (cam.cullingMask & (1 << go.layer)) == 0) continue;
				int p = PanelDepth(go.transform);
				int w = WidgetDepth(go);
				float z = go.transform.position.z;
				if (best == null || p > bestPanel || (p == bestPanel && (w > bestWidget || (w == bestWidget && z < bestZ))))
				{
					best = go;
					bestPanel = p;
					bestWidget = w;
					bestZ = z;
				}
			}
		}
		return best;
	}

	// Is the world point inside the box (centre and size in the object's local space), seen along z?
	private static bool Inside(Transform t, Vector3 world, Vector3 center, Vector3 size)
	{
		Vector3 l = t.InverseTransformPoint(world);
		return Mathf.Abs(l.x - center.x) <= size.x * 0.5f && Mathf.Abs(l.y - center.y) <= size.y * 0.5f;
	}

	private static int PanelDepth(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null) return p.depth;
		}
		return 0;
	}

	// The object's own widget depth, or else the highest depth of the widgets below it.
	private static int WidgetDepth(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null) return w.depth;
		int d = 0;
		bool any = false;
		foreach (UIWidget c in go.GetComponentsInChildren<UIWidget>())
		{
			if (!any || c.depth > d) d = c.depth;
			any = true;
		}
		return d;
	}

	/// <summary>
	/// The camera that sees a layer: an enabled UICamera's first, else any camera.
	/// </summary>
	internal static Camera FindCameraForLayer(int layer)
	{
		foreach (UICamera uc in list)
		{
			Camera cam = uc.GetComponent<Camera>();
			if (cam != null && (cam.cullingMask & (1 << layer)) != 0) return cam;
		}
		foreach (Camera cam in Camera.allCameras)
		{
			if ((cam.cullingMask & (1 << layer)) != 0) return cam;
		}
		return null;
	}
}
