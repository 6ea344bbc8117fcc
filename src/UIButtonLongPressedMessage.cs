using UnityEngine;

/// <summary>
/// NGUI-style long-press button message. No prefab carries one, so it holds only the wiring that
/// DialogBase sets: target and functionName.
/// </summary>
public class UIButtonLongPressedMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
}
