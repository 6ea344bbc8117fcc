/// <summary>
/// Badge shown on a pack: new, on sale, or sold for a limited time.
/// </summary>
public enum GamePackMarkType
{
	None,
	New,
	Sale,
	Limit,
}
