// Stand-in for NGUI's UIRoot (NGUI widget library): scales the UI so that its height is manualHeight units across the screen.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	protected void Awake()
	{
		UpdateScale();
	}

	protected void Update()
	{
		UpdateScale();
	}

	/// <summary>
	/// Under an orthographic camera of size 1 the screen is 2 world units high, so 2 / height (the
	/// manual height within its limits) makes one UI unit one screen pixel on a screen that high.
	/// </summary>
	private void UpdateScale()
	{
		float s = 2f / Mathf.Max(2, Mathf.Clamp(manualHeight, minimumHeight, maximumHeight));
		transform.localScale = new Vector3(s, s, s);
	}
}
