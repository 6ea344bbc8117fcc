using System.Collections;

/// <summary>
/// An action event that a game step runs: OnExecEvent plays it, isEvent is true while it runs.
/// </summary>
public interface IActionEventHandler
{
	bool isEvent { get; }
	bool isWaitEnd { get; }
	IEnumerator OnExecEvent(ActionGameCoreStep agcStep);
}
