// Stand-in for NGUI's UIButton (NGUI widget library): a button that is enabled through its collider and names its normal sprite.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	[SerializeField] private string mNormalSprite;

	/// <summary>
	/// A disabled button has its collider switched off, so UICamera no longer finds it under a touch.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = GetComponent<Collider>();
			if (c != null) return c.enabled;
			Collider2D c2 = GetComponent<Collider2D>();
			return c2 != null && c2.enabled;
		}
		set
		{
			Collider c = GetComponent<Collider>();
			Collider2D c2 = GetComponent<Collider2D>();
			if (c != null) c.enabled = value;
			else if (c2 != null) c2.enabled = value;
			else enabled = value;
		}
	}

	/// <summary>
	/// The sprite name shown in the normal state; setting it changes this object's UISprite.
	/// </summary>
	public string normalSprite
	{
		get
		{
			if (mNormalSprite == null)
			{
				UISprite sp = GetComponent<UISprite>();
				if (sp != null) mNormalSprite = sp.spriteName;
			}
			return mNormalSprite;
		}
		set
		{
			mNormalSprite = value;
			UISprite sp = GetComponent<UISprite>();
			if (sp != null) sp.spriteName = value;
		}
	}
}
