// Stand-in for NGUI's UIButtonMessage (NGUI widget library): sends functionName(gameObject) to the target on its trigger.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && isPressed && trigger == Trigger.OnPress) Send();
	}

	private void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = (target != null) ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
