/// <summary>
/// Which sub-system processes a network message.
/// </summary>
public enum MessageClass
{
    None = 0,
    ATestMessage,
    WorldStateChecksumMessage,
    DebugMessage,
    PlayerInputMessage,
    AskForLostInputMessage,
    Spell,
    ConfirmationMessage,
    CharacterPlacementMessage,
    PlayerDataToSend,
    RandomSeedToUse,
    GameIsOver
}
