/// <summary>
/// Sound channel kinds; the numbers index SoundControl's volume and channel tables. NUMMAX means none.
/// </summary>
public enum eSoundType
{
	BGM = 0,
	SE = 1,
	VOICE = 2,
	NUMMAX = 3,
}
