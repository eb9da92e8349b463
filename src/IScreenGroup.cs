/// <summary>
/// Screen navigation contract: go back, report the current screen and group, and fire transitions.
/// </summary>
public interface IScreenGroup
{
    void GoBack();
    GameScreen WhichScreenAmIOn();
    GameScreenGroup WhichScreenGroupAmIOn();
    void InvokeTransition(ScreenTransitionEvent transition);
}
