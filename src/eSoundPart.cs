/// <summary>
/// Owner of a SoundData set: the shared set, the screen's set and the game item's set.
/// </summary>
public enum eSoundPart
{
	Part_Invalid = -1,
	Part_Common = 0,
	Part_0 = 1,
	Part_1 = 2,
}
