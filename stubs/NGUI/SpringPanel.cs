// Stand-in for NGUI's SpringPanel (NGUI widget library): only its target; the project keeps it disabled and snaps its pages itself, so it never moves the panel.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
}
