// WinGame, LoseGame and TieGame are 1, 2 and 3: JumpToGameOverScreen casts its ScreenToGoTo values to them.
public enum ScreenTransitionEvent
{
    GamePlay = 0,
    WinGame = 1,
    LoseGame = 2,
    TieGame = 3,
    AiPlacement = 4
}
