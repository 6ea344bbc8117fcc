// Stand-in for NGUI's UIWidget (NGUI widget library): colour, alpha, size and draw depth of a UI element.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth = 0;
	[SerializeField] private int mWidth = 100;
	[SerializeField] private int mHeight = 100;

	// Properties, as NGUI's: a BoxCollider left without a size takes them (NGUI's auto-resize).
	public int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>
	/// Snaps the local position to whole UI units (one unit is one screen pixel under the UIRoot).
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
	}
}
