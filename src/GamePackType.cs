/// <summary>
/// Game packs; serialized as numbers in the pack data and work params, compared by order when sorting.
/// </summary>
public enum GamePackType
{
	None = -1,
	N0_otamesi = 0,
	N1_tabemono,
	N2_norimono,
	N3_doubutu,
	N4_seikatu,
	N5_sizen,
	N6_color,
}
