// Stand-in for NGUI's UIButton (NGUI widget library): a button that is enabled through its collider; its normal sprite is its UISprite's.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>
	/// A disabled button has its collider switched off, so UICamera no longer finds it under a touch.
	/// </summary>
	public bool isEnabled
	{
		get
		{
			Collider c = GetComponent<Collider>();
			return enabled && c != null && c.enabled;
		}
		set
		{
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			else enabled = value;
		}
	}

	/// <summary>
	/// The sprite name shown in the normal state: it becomes this object's UISprite's.
	/// </summary>
	public string normalSprite
	{
		set
		{
			UISprite sp = GetComponent<UISprite>();
			if (sp != null) sp.spriteName = value;
		}
	}
}
