/// <summary>
/// A game state held by StateManager, which calls StateUpdate each frame while it is active.
/// </summary>
public interface IStateBase
{
	void StateUpdate();
	void Show();
}
