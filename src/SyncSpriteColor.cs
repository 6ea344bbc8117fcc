/*
 * Copies a source widget's color onto this object's UISprite or UITexture every frame; both
 * components are looked up once in Start.
 */
using UnityEngine;

public class SyncSpriteColor : MonoBehaviour {

	[SerializeField]
	private	UISprite	m_sprSync;
	[SerializeField]
	private	UITexture	m_texSync;
	private	UISprite	sa;
	private	UITexture	ta;
	
	// ----------------------------------------------------------------
	void Start () 
	{
		sa = this.gameObject.GetComponent<UISprite>();
		ta = this.gameObject.GetComponent<UITexture>();
	}

	// ----------------------------------------------------------------
	void Update () 
	{
		// This object's UISprite takes precedence over its UITexture, and a source sprite over a
		// source texture; with no source set, nothing changes.
		if(sa != null)
		{
			if(m_sprSync != null)
			{
				sa.color = m_sprSync.color;
			}
			else if(m_texSync != null)
			{
				sa.color = m_texSync.color;
			}
		}
		else if(ta != null)
		{
			if(m_sprSync != null)
			{
				ta.color = m_sprSync.color;
			}
			else if(m_texSync != null)
			{
				ta.color = m_texSync.color;
			}
		}
	}
}
