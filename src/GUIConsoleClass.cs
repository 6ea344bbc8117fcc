/// <summary>
/// The on-screen log console's type. Only its log filter is used (GUIConsole.cs maps log types and
/// colours onto it); the console itself is not part of this build.
/// </summary>
public class GUIConsole
{
	public enum LogFilter
	{
		All,
		Log,
		Warning,
		Error,
	}
}
