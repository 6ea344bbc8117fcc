// Stand-in for NGUI's UIBasicSprite and UISprite (NGUI widget library): a sprite named in an atlas, with a fill amount.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
}
