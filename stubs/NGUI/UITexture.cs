// Stand-in for NGUI's UITexture (NGUI widget library): a widget drawing a texture with a material.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material;

	/// <summary>
	/// Sizes the widget to its texture's pixels.
	/// </summary>
	public override void MakePixelPerfect()
	{
		if (mainTexture != null)
		{
			width = mainTexture.width;
			height = mainTexture.height;
		}
		base.MakePixelPerfect();
	}
}
