using UnityEngine;

/// <summary>
/// Shadows UnityEngine.Input for the project's code (and NGUI, compiled in with it). enabled is the
/// app-wide input lock: NGUI's UICamera delivers no taps while it is false, and the touch-polling
/// games test it themselves. The other members pass through to UnityEngine.Input.
/// </summary>
public static class Input
{
	/// <summary>
	/// The lock is a plain flag: the last writer wins, and ClearEnable always unlocks.
	/// </summary>
	public static bool enabled = true;

	public static void ClearEnable()
	{
		enabled = true;
	}

	/// <summary>
	/// The primary touch (or mouse button 0) of this frame in screen pixels. Began is reported only
	/// in the frame the press starts; with no touch the phase is Canceled.
	/// </summary>
	public static TouchData GetTouch()
	{
		TouchData td = new TouchData();
		if (UnityEngine.Input.touchCount > 0) {
			Touch t = UnityEngine.Input.GetTouch(0);
			td.posx = t.position.x;
			td.posy = t.position.y;
			td.phase = t.phase;
			td.fingerId = t.fingerId;
			return td;
		}
		if (UnityEngine.Input.GetMouseButtonDown(0)) {
			td.phase = TouchPhase.Began;
		}
		else if (UnityEngine.Input.GetMouseButtonUp(0)) {
			td.phase = TouchPhase.Ended;
		}
		else if (UnityEngine.Input.GetMouseButton(0)) {
			td.phase = TouchPhase.Moved;
		}
		else {
			return td;
		}
		Vector3 pos = UnityEngine.Input.mousePosition;
		td.posx = pos.x;
		td.posy = pos.y;
		td.fingerId = 0;
		return td;
	}

	public static bool GetKeyUp(KeyCode key)
	{
		return UnityEngine.Input.GetKeyUp(key);
	}

	public static bool GetMouseButton(int button)
	{
		return UnityEngine.Input.GetMouseButton(button);
	}

	public static int touchCount
	{
		get { return UnityEngine.Input.touchCount; }
	}

	public static bool multiTouchEnabled
	{
		get { return UnityEngine.Input.multiTouchEnabled; }
		set { UnityEngine.Input.multiTouchEnabled = value; }
	}
}
