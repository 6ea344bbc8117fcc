using UnityEngine;

/// <summary>
/// NGUI-style button message sent once the button has been held for a long press (1 second of
/// real time): target receives functionName(button) while the button is still down.
/// </summary>
public class UIButtonLongPressedMessage : MonoBehaviour
{
	private const float LONG_PRESS_SEC = 1.0f;

	public GameObject target;
	public string functionName;

	private float m_pressTime;
	private bool m_pressed;

	void OnPress(bool isPressed)
	{
		if (!enabled) { return; }
		m_pressed = isPressed;
		m_pressTime = RealTime.time;
	}

	void Update()
	{
		if (!m_pressed || RealTime.time - m_pressTime < LONG_PRESS_SEC) { return; }
		m_pressed = false;
		Debug.Log("UIButtonLongPressedMessage:" + gameObject.name);
		if (string.IsNullOrEmpty(functionName)) { return; }
		GameObject trg = (target != null) ? target : gameObject;
		trg.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}

	void OnDisable()
	{
		m_pressed = false;
	}
}
