using UnityEngine;

/// <summary>
/// Helpers for creating and parenting objects. Parenting keeps the child's LOCAL transform, since
/// the UI panels sit under NGUI's scaled root.
/// </summary>
public static class Utility
{
	/// <summary>
	/// Instantiates original. autoParent puts it under parent with the prefab's local transform;
	/// autoUICallback makes every UIButton in it (inactive ones too) send OnButton(button) to parent,
	/// except buttons whose message component already has a target. A null original gives null.
	/// </summary>
	public static GameObject InstantiateObject(GameObject parent, Object original, bool autoParent, bool autoUICallback)
	{
		if (original == null) {
			Debug.LogWarning("Utility:InstantiateObject original is null");
			return null;
		}
		GameObject obj = Object.Instantiate(original) as GameObject;
		if (obj == null) {
			return null;
		}
		if (autoParent && parent != null) {
			obj.transform.SetParent(parent.transform, false);
		}
		if (autoUICallback && parent != null) {
			SetUICallback(obj, parent, "OnButton");
		}
		return obj;
	}

	/// <summary>
	/// Puts obj under parent with a reset local transform and the parent's layer.
	/// </summary>
	public static void ChgTransformParent(GameObject obj, GameObject parent)
	{
		setParent(obj, parent.transform, true);
		obj.layer = parent.layer;
	}

	/// <summary>
	/// Reparents obj keeping its local transform; flag also resets it (zero, identity, one).
	/// </summary>
	public static void setParent(GameObject obj, Transform parent, bool flag)
	{
		obj.transform.SetParent(parent, false);
		if (flag) {
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localScale = Vector3.one;
		}
	}

	private static void SetUICallback(GameObject go, GameObject target, string functionName)
	{
		UIButton[] buttons = go.GetComponentsInChildren<UIButton>(true);
		foreach (UIButton btn in buttons) {
			UIButtonMessage msg = btn.gameObject.GetComponent<UIButtonMessage>();
			UIButtonRepeatMessage repeatMsg = btn.gameObject.GetComponent<UIButtonRepeatMessage>();

			if (msg == null && repeatMsg == null) {
				msg = btn.gameObject.AddComponent<UIButtonMessage>();
				msg.target = target;
				msg.trigger = UIButtonMessage.Trigger.OnClick;
				msg.functionName = functionName;
				continue;
			}
			// Wiring already set in the prefab is kept.
			if (msg != null && msg.target == null) {
				msg.target = target;
				msg.functionName = functionName;
			}
			if (repeatMsg != null && repeatMsg.target == null) {
				repeatMsg.target = target;
				repeatMsg.functionName = functionName;
			}
		}
	}
}
