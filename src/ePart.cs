/// <summary>
/// Screens (parts). Logo..GameMain2 are 0..11 in PartData's order; "Shop_Back" stores these numbers.
/// </summary>
public enum ePart
{
	Invalid = -1,
	Logo = 0,
	Title,
	Menu,
	Option,
	ShopList,
	ForParent,
	FavoriteDetail,
	Tutorial,
	GamePackList,
	ShopDetail,
	GameMain,
	GameMain2,
}
