// Stand-in for NGUI's UILabel (NGUI widget library): a widget showing a text.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = "";
}
