// Stand-in for NGUI's UIRoot (NGUI widget library): scales the UI so that its height is manualHeight units across the screen.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight
	{
		get { return Mathf.Max(2, Mathf.Clamp(manualHeight, minimumHeight, maximumHeight)); }
	}

	protected void Awake()
	{
		UpdateScale();
	}

	protected void Update()
	{
		UpdateScale();
	}

	/// <summary>
	/// Under an orthographic camera of size 1 the screen is 2 world units high, so 2 / activeHeight
	/// makes one UI unit one screen pixel on a screen activeHeight pixels high.
	/// </summary>
	private void UpdateScale()
	{
		float s = 2f / activeHeight;
		transform.localScale = new Vector3(s, s, s);
	}
}
