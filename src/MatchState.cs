/// <summary>
/// States of a networked match, in the order a match goes through them (code compares them with &lt;).
/// </summary>
public enum MatchState
{
    S00_WaitingForSecondPlayerToJoin = 0,
    S01_WaitingForSecondPlayerInformation,
    S02_WaitingForLocalPlayerToPlaceUnits,
    S03_WaitingForSecondPlayerToPlaceUnits,
    S04_ReadyToStartGame,
    S05_InGame,
    S06_WaitingForGameOverMessage,
    S07_WaitingForLastResult,
    S08_InformationVerification,
    S08_Disconnected,
    InGame = S05_InGame
}
