// Stand-in for NGUI's UIPanel (NGUI widget library): alpha, draw depth, sorting order and clip offset of the widgets below it.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] private float mAlpha = 1f;
	public int depth = 0;
	public int sortingOrder = 0;
	public Vector2 clipOffset = Vector2.zero;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}
