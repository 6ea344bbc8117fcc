// Stand-in for NGUI's UIAnchor (NGUI widget library): only the side the project reads; no object of the data carries one, so it never moves anything.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		Center,
	}

	public Side side = Side.Center;
}
