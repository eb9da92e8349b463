/// <summary>
/// Main menu view contract: player profile figures, reward counters and the selected and available
/// AI cards.
/// </summary>
public interface IHudMainMenu
{
    bool redraw { get; set; }
    int selectedCharacter { get; set; }
    string playerName { get; }
    int playerLevel { get; }
    int playerCoins { get; }
    int playerEther { get; }
    int playerMedals { get; }
    int dailyRewardsRedeemed { get; }
    int hourlyRewardsRedeemed { get; }
    CardData[] selectedAIs { get; }
    CardData[] availableAIs { get; }

    void ShowAIInformation(int index, bool inDeck);
    /// <summary>
    /// Takes a deck slot index and a card index, so one call names both sides of the swap.
    /// </summary>
    void SwapAIInformation(int deckIndex, int newCardIndex);
    void ReduceCoins(int _amount);
    void LoadPlayerName();
}
