/// <summary>
/// The player profile store: ServiceLocator.SaveSystem (PlayerPrefsGameSparksSaveData online, PlayerPrefsSaveData offline).
/// </summary>
public interface ISaveData
{
    PlayerData GetSavedPlayerData();
    void SavePlayerCardData(PlayerAllCardsData _data);
    PlayerAllCardsData GetSavedPlayerCardData();
    int GetPlayerLevel();
    void SetPlayerLevel(int level);
    string GetPlayerName();
    void SetPlayerName(string _name);
    int[] GetPlayerCards(int _cardsIndex);
    /// <summary>
    /// Saves four card index arrays in one call, while GetPlayerCards returns a single array chosen
    /// by _cardsIndex.
    /// </summary>
    void SavePlayerCards(int[] _indices, int[] _indices1, int[] _indices2, int[] _indices3);
    void SaveSelectedCharacter(int _character);
    int GetSelectedCharacter();
    /// <summary>
    /// The time is read back as a string, so callers must parse it themselves.
    /// </summary>
    void SaveCurrentTime();
    string GetCurrentTime();
    void SetRandomCardsForShop(int[] _cards);
    int[] GetRandomCardsForShop();
    void SetPurchasedCards(int[] _cards);
    int[] GetPurchasedCards();
    /// <summary>
    /// These take amounts to add, going by their parameter names; GetEtherBlocks, GetCoins and
    /// GetMedals read the totals.
    /// </summary>
    void SaveEtherBlocksGained(int _etherBlocksToAdd);
    void SaveCoinsGained(int _coinsToAdd);
    int GetEtherBlocks();
    int GetCoins();
    int GetMedals();
    void SaveMedals(int _medalsToAdd);
    bool shouldUseRandomMap();
    bool IsTutorialCompleted();
    void SetTutorialAsCompleted();
    int GetTutorialStep();
    void SaveTutorialStep(int step);
    /// <summary>
    /// Rewards, chest rarity and card type each keep their own cycle-index array, with a separate
    /// save and get pair.
    /// </summary>
    void SaveRewardsCycleIndexes(int[] cycleIndexes);
    int[] GetRewardCycleIndexes();
    void SaveChestRarityRewardsCycleIndexes(int[] cycleIndexes);
    int[] GetChestRarityRewardCycleIndexes();
    void SaveCardTypeRewardsCycleIndexes(int[] cycleIndexes);
    int[] GetCardTypeRewardCycleIndexes();
    void SaveChestSlotsState(int _activeIndex, int[] _slotsRarities, int[] slotsArenas, int[] slotsStatus);
    /// <summary>
    /// Returns the active slot index and hands the three per-slot arrays back through out
    /// parameters, mirroring SaveChestSlotsState.
    /// </summary>
    int GetChestsSlotsState(out int[] slotsRarities, out int[] slotsArenas, out int[] slotsStatus);
    void SetQuestProgress(int progress, int questLevel, bool status);
    /// <summary>
    /// Returns the progress and gives the level and active status through out parameters, matching
    /// SetQuestProgress.
    /// </summary>
    int GetQuestProgress(out int questLevel, out bool questActive);
    /// <summary>
    /// This overload sets one card by index instead of the whole PlayerAllCardsData.
    /// </summary>
    void SavePlayerCardData(int _index, int _collectables, int _currentLevel);
    void Reset();
    void GetPlayerDataFromServer();
}
