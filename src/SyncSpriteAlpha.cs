/*
 * Copies the alpha of another UISprite onto this object's UISprite every frame, clamped to 0..1
 * and written only when the two differ.
 */
using UnityEngine;

public class SyncSpriteAlpha : MonoBehaviour {

	[SerializeField]
	private	UISprite	m_sprSync;
	private	UISprite	sa;
	
	// ----------------------------------------------------------------
	void Start () 
	{
		sa = this.gameObject.GetComponent<UISprite>();
	}

	// ----------------------------------------------------------------
	void Update () 
	{
		float	a = m_sprSync.alpha;

		if(!Mathf.Approximately(sa.alpha, a))
		{
			sa.alpha = Mathf.Clamp01(a);
		}
	}
}
