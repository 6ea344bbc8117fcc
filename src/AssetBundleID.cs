/// <summary>
/// Asset bundles holding the packs' prefabs; None means no bundle.
/// </summary>
public enum AssetBundleID
{
	None = 0,
	Sample01,
	Pack_0,
	Pack_1,
	Pack_2,
	Pack_3,
	Pack_4,
	Pack_5,
	Pack_6,
}
