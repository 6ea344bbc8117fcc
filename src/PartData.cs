/*
 * Static lookup tables from part and scene enums to names. PartControl uses a part's name both as
 * the new GameObject's name and as the class to add by reflection. Two enum values share one
 * class. Lookups never return null, only string.Empty when no entry matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartData
{
	private static Dictionary<ePart, string> partNameDic_;
	private static Dictionary<eScene, string> sceneNameDic_;

	static PartData()
	{
		Dictionary<ePart, string> pDic = new Dictionary<ePart, string>();
		pDic.Add(ePart.Logo, "LogoPart");
		pDic.Add(ePart.Title, "TitlePart");
		pDic.Add(ePart.Menu, "MenuPart");
		pDic.Add(ePart.Option, "OptionPart");
		pDic.Add(ePart.ShopList, "ShopListPart");
		pDic.Add(ePart.ForParent, "ForParentPart");
		pDic.Add(ePart.FavoriteDetail, "FavoriteDetailPart");
		pDic.Add(ePart.Tutorial, "TutorialPart");
		pDic.Add(ePart.GamePackList, "GamePackListPart");
		pDic.Add(ePart.ShopDetail, "ShopDetailPart");
		pDic.Add(ePart.GameMain,"GamePart");
		// GameMain and GameMain2 both map to "GamePart", so both create the same component type.
		pDic.Add(ePart.GameMain2, "GamePart");

		partNameDic_ = pDic;

		// Created empty here, so getSceneName returns string.Empty for any scene not added to it.
		sceneNameDic_ = new Dictionary<eScene, string>();
	}

	public static string getPartName(ePart part)
	{
		// The ContainsKey check duplicates TryGetValue; either way a missing part yields
		// string.Empty.
		if (partNameDic_.ContainsKey(part)) {
			string partName = string.Empty;
			if (partNameDic_.TryGetValue(part, out partName)) {
				return partName;
			}
		}
		return string.Empty;
	}

	public static string getSceneName(eScene scene)
	{
		if (sceneNameDic_.ContainsKey(scene)) {
			string sceneName = string.Empty;
			if (sceneNameDic_.TryGetValue(scene, out sceneName)) {
				return sceneName;
			}
		}
		return string.Empty;
	}
}
