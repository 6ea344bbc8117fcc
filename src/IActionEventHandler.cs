/// <summary>
/// An action event that a game step runs. ActionEventBase implements it; nothing calls through it.
/// </summary>
public interface IActionEventHandler
{
}
