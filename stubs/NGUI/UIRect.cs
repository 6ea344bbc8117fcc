// Stand-in for NGUI's UIRect (NGUI widget library): the common base of widgets and panels, with an alpha.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}
