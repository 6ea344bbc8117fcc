// Stand-in for NGUI's UISprite (NGUI widget library): a sprite named in an atlas, with a fill amount.
using UnityEngine;

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	public float fillAmount = 1f;
}
