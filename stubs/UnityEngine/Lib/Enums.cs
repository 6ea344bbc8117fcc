// Stand-in for Unity's input, language, network and texture enums and the Touch struct (engine stand-in).
namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; }	// the one touch is finger 0
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum SystemLanguage
	{
		English = 10, Japanese = 22
	}

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

	public enum TextureFormat { ARGB32 = 5 }
}
