using UnityEngine;

/// <summary>
/// NGUI-style button message for hold-to-confirm buttons: on release it sends functionName(button)
/// to target, with presedTimeReal holding how long (real seconds) the button was held.
/// </summary>
public class UIButtonRepeatMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	/// <summary>
	/// Seconds in real time from the last press to its release.
	/// </summary>
	public float presedTimeReal;

	private float m_pressTime;
	private bool m_pressed;

	void OnPress(bool isPressed)
	{
		if (!enabled) { return; }
		if (isPressed) {
			m_pressed = true;
			m_pressTime = RealTime.time;
			presedTimeReal = 0f;
			return;
		}
		if (!m_pressed) { return; }
		m_pressed = false;
		presedTimeReal = RealTime.time - m_pressTime;
		Debug.Log("UIButtonRepeatMessage:" + gameObject.name + " held " + presedTimeReal);
		if (string.IsNullOrEmpty(functionName)) { return; }
		GameObject trg = (target != null) ? target : gameObject;
		trg.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}

	void OnDisable()
	{
		m_pressed = false;
	}
}
