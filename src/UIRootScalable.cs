/*
 * Keeps UIRoot at a fixed height that grows on screens taller than the manualWidth by manualHeight
 * reference, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIRootScalable : MonoBehaviour {

	private UIRoot uiRoot_;

	/// <summary>
	/// 基準解像度
	/// </summary>
	[SerializeField]
	public int manualWidth = 640;
	
	/// <summary>
	/// 基準解像度
	/// </summary>
	[SerializeField]
	public int manualHeight = 960;
	
	void Awake()
	{
		uiRoot_ = this.GetComponent<UIRoot>();
	}
	
	void Update()
	{
		if (!uiRoot_ || manualWidth <=0 || manualHeight <= 0) {
			return;
		}
		
		int fitHeight = manualHeight;
		// Example with the 640x960 defaults: 1080x2160 gives 2160*640/(1080*960) ≈ 1.33, so the
		// height becomes 1280, while wider screens keep 960.
		float targetAspect = 1.0f * Screen.height * manualWidth / (Screen.width * manualHeight);
		if (targetAspect > 1.0f) {
			fitHeight = (int)(fitHeight * targetAspect);
		}
		
		if (uiRoot_.manualHeight != fitHeight) {
			uiRoot_.manualHeight = fitHeight;
		}
		
		if (uiRoot_.minimumHeight > 1) {
			uiRoot_.minimumHeight = 1;
		}
		
		if (uiRoot_.maximumHeight < int.MaxValue) {
			uiRoot_.maximumHeight = int.MaxValue;
		}
	}
}
