/// <summary>
/// In-app products, in ShopScript's product order; None is a free pack.
/// </summary>
public enum ChargeType
{
	None = 0,
	Item_tabemono,
	Item_norimono,
	Item_doubutu,
	Item_seikatu,
	Item_sizen,
	Item_color,
}
