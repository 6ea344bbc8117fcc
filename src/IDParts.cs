/// <summary>
/// Load-list indices of the parts that load sound, panel and dialog in that order.
/// </summary>
public enum IDParts
{
	SOUND = 0,
	PANEL = 1,
	DIALOG = 2,
}
