using UnityEngine;

/// <summary>
/// One item (game) of a pack: its bundle assets, icons, background colour and favourite state.
/// DateTime here is the project's own type.
/// </summary>
[System.Serializable]
public class GamePackItemData
{
	public bool favoriteFlag;
	public DateTime favoriteDate = new DateTime();
	public string pathGamePrefabSound = string.Empty;
	public string pathGamePrefabAction = string.Empty;
	public bool showLoading;
	public string favoriteIconSprName = string.Empty;
	public Color colorGameBg = Color.white;
	public string strItemName = string.Empty;
	public string packDetailIconSprName = string.Empty;
	public string packDetailOffIconSprName = string.Empty;

	/// <summary>
	/// Copy with its own favourite date; null gives null.
	/// </summary>
	public static GamePackItemData CloneObj(GamePackItemData src)
	{
		if (src == null) {
			return null;
		}
		GamePackItemData dst = (GamePackItemData)src.MemberwiseClone();
		dst.favoriteDate = GamePackData.CloneDate(src.favoriteDate);
		return dst;
	}
}
