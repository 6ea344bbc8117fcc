/// <summary>
/// Scenes. The app runs in one scene, so only Invalid is named.
/// </summary>
public enum eScene
{
	Invalid = -1,
}
