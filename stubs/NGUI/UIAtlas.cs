// Stand-in for NGUI's UIAtlas (NGUI widget library): holds the names of the atlas's sprites (no art).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<string> spriteList = new List<string>();
}
