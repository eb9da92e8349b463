/*
 * Persists the player's progress in Unity PlayerPrefs under fixed string keys: name, level,
 * selected hero, currencies, card levels and collectables, four deck index arrays, shop and reward
 * cycle arrays, chest slot state, tutorial and quest state. Scalar values go through PlayerPrefs,
 * int arrays through PlayerPrefsX, and the chest active slot and quest values through
 * ZPlayerPrefs, so each value must be read back through the store it was written to. Card data is
 * kept in step with the live deck from ServiceLocator.cardDatabase: reads copy saved values into
 * the deck's CardData entries, and writes update both the deck and the prefs. Several getters
 * write a default the first time their key is missing.
 */
using System;
using GameSparks.Api.Responses;
using UnityEngine;

/// <summary>
/// Implements ISaveData with no state beyond the key constants, so every call reads or writes the
/// prefs store directly.
/// </summary>
public class PlayerPrefsSaveData : ISaveData
{
    const string PlayerName = "playerName";
    const string PlayerLevel = "playerLevel";
    
    const string CurrentCharacterKey = "currenCharacter";
    
    const string CoinsKey = "PlayerCoins";
    const string EtherKey = "PlayerEtherBlocks";
    const string MedalsKey = "PlayerMedals";
    
    /// <summary>
    /// Parallel arrays indexed by position in the deck from cardDatabase.GetDeck(): entry i of
    /// levels and entry i of collectables both describe deck card i.
    /// </summary>
    const string PlayerPrefsCardsLevels = "cardsLevels";
    const string PlayerPrefsCardsCollectables = "cardsCollectables";
    
    /// <summary>
    /// One base deck and three numbered decks, each an array of card indices; GetPlayerCards picks
    /// among them by number.
    /// </summary>
    const string PlayerPrefsPlayerCardsKey = "cards";
    const string PlayerPrefsPlayer1CardsKey = "cards1";
    const string PlayerPrefsPlayer2CardsKey = "cards2";
    const string PlayerPrefsPlayer3CardsKey = "cards3";

    /// <summary>
    /// Chest slot state is an active slot index plus three parallel per-slot arrays.
    /// </summary>
    const string PlayerPrefsPlayerActiveSlotIndexKey = "ActiveSlotKey";
    const string PlayerPrefsPlayerSlotsRaritiesKey = "SlotsRaritiesKey";
    const string PlayerPrefsPlayerSlotsArenasKey = "SlotsArenasKey";
    const string PlayerPrefsPlayerSlotsStatusKey = "SlotsStatusKey";
    
    const string minuteKey = "timeMinute";
    /// <summary>
    /// SaveCurrentTime stores its timestamp under hourKey.
    /// </summary>
    const string hourKey = "timeHour";
    const string dayKey = "day";
    const string randomElementsKey = "randomArray";
    const string purchasedElementsKey = "purchasedArray";
    const string mapsRandomKey = "mapsRandom";
    const string isTutorialCompleted = "tutorialCompleted";
    const string tutorialStep = "tutorialStep";
    const string rewardCycleIndexes = "Cycle";
    const string rewardChestCycleIndexes = "ChestCycle";
    const string rewardCardsCycleIndexes = "CardsCycle";
    
    /// <summary>
    /// Quest state is written and read through ZPlayerPrefs rather than PlayerPrefs.
    /// </summary>
    const string questProgressKey = "QProgress";
    const string questLevelKey = "QLevel";
    const string questStatusKey = "QStatus";

    public PlayerPrefsSaveData()
    {
    }
    
    /// <summary>
    /// Builds a PlayerData snapshot; the name and level getters it calls may write their defaults
    /// on a first run.
    /// </summary>
    public PlayerData GetSavedPlayerData()
    {
        PlayerData result = new PlayerData
        {
            playerName = GetPlayerName(),
            playerLevel = GetPlayerLevel(),
            selectedHero = GetSelectedCharacter()
        };

        // The equipped-units list includes the player, so subtracting one leaves the AI count; for
        // example, 4 indices give 3 AI, and an empty list would give -1.
        result.amountOfAi = ServiceLocator.cardDatabase.GetIndicesOfAllEquippedUnitsIncludingPlayer().Length - 1;
        
        return result;
    }

    /// <summary>
    /// Updates one card's level and collectables in both the saved arrays and the live deck. It
    /// reads through GetSavedPlayerCardData first, which also syncs the deck and may grow the
    /// arrays to deck length, then writes both whole arrays back.
    /// </summary>
    public void SavePlayerCardData(int _index, int _collectables,int _currentLevel)
    {
        CardData[] cardsData = ServiceLocator.cardDatabase.GetDeck();
        PlayerAllCardsData _cardsData = GetSavedPlayerCardData();
        
        // An index outside the saved arrays leaves both the deck and the prefs unchanged.
        if (_index >=0 && _index < _cardsData.cardsLevel.Length)
        {
            _cardsData.cardsLevel[_index] = _currentLevel;
            _cardsData.cardsCollected[_index] = _collectables;
            
            cardsData[_index].currentLevel = _cardsData.cardsLevel[_index];
            cardsData[_index].collectables = _cardsData.cardsCollected[_index];

            PlayerPrefsX.SetIntArray(PlayerPrefsCardsLevels,_cardsData.cardsLevel);
            PlayerPrefsX.SetIntArray(PlayerPrefsCardsCollectables,_cardsData.cardsCollected);
        }

    }

    /// <summary>
    /// Writes both arrays exactly as given, with no length check against the deck.
    /// </summary>
    public void SavePlayerCardData(PlayerAllCardsData _data)
    {
        if (_data.cardsLevel.Length > 0 || _data.cardsCollected.Length == 0)
        {
            PlayerPrefsX.SetIntArray(PlayerPrefsCardsLevels,_data.cardsLevel);
            PlayerPrefsX.SetIntArray(PlayerPrefsCardsCollectables,_data.cardsCollected);
        }
    }

    /// <summary>
    /// Loads saved card levels and collectables, reconciles them with the current deck and copies
    /// the result into the deck's CardData entries, so calling it also refreshes the live deck.
    /// </summary>
    public PlayerAllCardsData GetSavedPlayerCardData()
    {
        CardData[] cardsData = ServiceLocator.cardDatabase.GetDeck();
        PlayerAllCardsData _cardsData = new PlayerAllCardsData();
        
        _cardsData.cardsLevel = PlayerPrefsX.GetIntArray(PlayerPrefsCardsLevels);
        _cardsData.cardsCollected = PlayerPrefsX.GetIntArray(PlayerPrefsCardsCollectables);
        
        // If either saved array is empty, the deck's own current values become the save: they are
        // copied into fresh arrays and written to prefs before returning.
        if (_cardsData.cardsLevel.Length == 0 || _cardsData.cardsCollected.Length == 0)
        {
            _cardsData.cardsLevel = new int[cardsData.Length];
            _cardsData.cardsCollected = new int[cardsData.Length]; 
            for(int i = 0; i < cardsData.Length; i++)
            {
                _cardsData.cardsLevel[i] = cardsData[i].currentLevel;
                _cardsData.cardsCollected[i] = cardsData[i].collectables;
            }
            SavePlayerCardData(_cardsData);

            return _cardsData;
        }
        
        // Saved entries win for the indices they cover, and deck values fill the rest; for
        // example, 20 saved entries and a 22-card deck give saved values for 0 to 19 and deck
        // values for 20 and 21.
        int[] finalLevels = new int[cardsData.Length];
        int[] finalCollected = new int[cardsData.Length];

        for (int i = 0; i < cardsData.Length; i++)
        {
            if (i < _cardsData.cardsLevel.Length)
            {
                cardsData[i].currentLevel = _cardsData.cardsLevel[i];
                cardsData[i].collectables = _cardsData.cardsCollected[i];
                
                finalLevels[i] = _cardsData.cardsLevel[i];
                finalCollected[i] = _cardsData.cardsCollected[i];
            }
            else
            {
                finalLevels[i] = cardsData[i].currentLevel;
                finalCollected[i] = cardsData[i].collectables;
            }
        }
        
        // When the deck grew, the returned object holds finalLevels and finalCollected, so a grown
        // deck's extra cards are in the result.
        if (cardsData.Length > _cardsData.cardsLevel.Length)
        {
            _cardsData.cardsLevel = finalLevels;
            _cardsData.cardsCollected = finalCollected;
        }
        // Copies the merged values into the deck. Prefs are not rewritten on this path, so a grown
        // deck's extra entries are stored only on the next save.
        for (int i = 0; i < cardsData.Length; i++)
        {
            cardsData[i].currentLevel = finalLevels[i];
            cardsData[i].collectables = finalCollected[i];
        }
        
        // If the saved arrays are longer than the deck, they are returned at full length while
        // only the first deck-length entries reach the deck.
        return _cardsData;
    }

    /// <summary>
    /// A missing level is stored as 1 before returning, so later reads find the key.
    /// </summary>
    public int GetPlayerLevel()
    {
        if (PlayerPrefs.HasKey(PlayerLevel))
        {
            return PlayerPrefs.GetInt(PlayerLevel);
        }
        else
        {
            SetPlayerLevel(1);
            return 1;
        }
    }

    public void SetPlayerLevel(int level)
    {
        PlayerPrefs.SetInt(PlayerLevel, level);
    }

    /// <summary>
    /// A missing name is stored as the empty string before returning.
    /// </summary>
    public string GetPlayerName()
    {
        if (PlayerPrefs.HasKey(PlayerName))
        {
            return PlayerPrefs.GetString(PlayerName);
        }
        else
        {
            var defaultName = string.Empty;
            SetPlayerName(defaultName);
            return defaultName;
        }
    }

    public void SetPlayerName(string _name)
    {
        PlayerPrefs.SetString(PlayerName, _name);
    }

    /// <summary>
    /// Index 1, 2 or 3 selects that numbered deck; 0 or any other value falls back to the base deck
    /// key.
    /// </summary>
    public int[] GetPlayerCards(int _cardsIndex)
    {
        string cards = PlayerPrefsPlayerCardsKey;
        switch (_cardsIndex)
        {
            case 1:
                cards = PlayerPrefsPlayer1CardsKey;
                break;
            case 2:
                cards = PlayerPrefsPlayer2CardsKey;
                break;
            case 3:
                cards = PlayerPrefsPlayer3CardsKey;
                break;
        }
        return PlayerPrefsX.GetIntArray(cards);
    }
    
    /// <summary>
    /// Writes all four decks in one call, in the order base, 1, 2, 3.
    /// </summary>
    public void SavePlayerCards(int[] _indices, int[] _indices1, int[] _indices2, int[] _indices3)
    {
        PlayerPrefsX.SetIntArray(PlayerPrefsPlayerCardsKey, _indices);
        PlayerPrefsX.SetIntArray(PlayerPrefsPlayer1CardsKey, _indices1);
        PlayerPrefsX.SetIntArray(PlayerPrefsPlayer2CardsKey, _indices2);
        PlayerPrefsX.SetIntArray(PlayerPrefsPlayer3CardsKey, _indices3);
    }

    public void SaveSelectedCharacter(int _character)
    {
        PlayerPrefs.SetInt(CurrentCharacterKey, _character);
    }
    
    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so the character defaults to 0.
    /// </summary>
    public int GetSelectedCharacter()
    {
        return PlayerPrefs.GetInt(CurrentCharacterKey);
    }

    /// <summary>
    /// Stores local time as DateTime.ToBinary text under hourKey; a reader can restore it with
    /// long.Parse and DateTime.FromBinary.
    /// </summary>
    public void SaveCurrentTime()
    {
        PlayerPrefs.SetString(hourKey, DateTime.Now.ToBinary().ToString());
    }

    /// <summary>
    /// Returns null, not an empty string, when no time was ever saved.
    /// </summary>
    public string GetCurrentTime()
    {
        if(PlayerPrefs.HasKey(hourKey))
            return PlayerPrefs.GetString(hourKey);
        return null;
    }

    public void SetRandomCardsForShop(int[] _cards)
    {
        PlayerPrefsX.SetIntArray(randomElementsKey, _cards);
    }
    
    public int[] GetRandomCardsForShop()
    {
         return PlayerPrefsX.GetIntArray(randomElementsKey);
    }

    public void SetPurchasedCards(int[] _cards)
    {
        PlayerPrefsX.SetIntArray(purchasedElementsKey, _cards);
    }

    /// <summary>
    /// The extra arguments give PlayerPrefsX a default fill value of 5 and a default length of 4
    /// for when nothing is stored.
    /// </summary>
    public int[] GetPurchasedCards()
    {
        return PlayerPrefsX.GetIntArray(purchasedElementsKey, 5, 4);
    }
    
    /// <summary>
    /// Adds a signed delta to the stored total and clamps the result at zero; for example, 30
    /// stored plus -50 stores 0. Coins and medals follow the same pattern.
    /// </summary>
    public void SaveEtherBlocksGained(int _etherBlocksToAdd)
    {
        int finalAmount = GetEtherBlocks() + _etherBlocksToAdd;
        if (finalAmount < 0)
        {
            finalAmount = 0;
        }
        PlayerPrefs.SetInt(EtherKey, finalAmount);
    }
    
    public void SaveCoinsGained(int _coinsToAdd)
    {
        int finalAmount = GetCoins() + _coinsToAdd;
        if (finalAmount < 0)
        {
            finalAmount = 0;
        }
        PlayerPrefs.SetInt(CoinsKey, finalAmount);
    }
    
    /// <summary>
    /// A missing key reads as 0 here and in the coin and medal getters.
    /// </summary>
    public int GetEtherBlocks()
    {
        if (PlayerPrefs.HasKey(EtherKey))
        {
            return PlayerPrefs.GetInt(EtherKey);
        }
        return 0;
    }

    public int GetCoins()
    {
        if (PlayerPrefs.HasKey(CoinsKey))
        {
            return PlayerPrefs.GetInt(CoinsKey);
        }
        return 0;
    }
    
    public int GetMedals()
    {
        if (PlayerPrefs.HasKey(MedalsKey))
        {
            return PlayerPrefs.GetInt(MedalsKey);
        }
        return 0;
    }
    
    public void SaveMedals(int _medalsToAdd)
    {
        int finalAmount = GetMedals() + _medalsToAdd;
        if (finalAmount < 0)
        {
            finalAmount = 0;
        }
        PlayerPrefs.SetInt(MedalsKey, finalAmount);
    }
    
    /// <summary>
    /// True when the key is missing or holds 0, since GetInt defaults to 0; any other stored value
    /// turns random maps off.
    /// </summary>
    public bool shouldUseRandomMap()
    {
        return PlayerPrefs.GetInt(mapsRandomKey) == 0;
    }

    /// <summary>
    /// Only a stored 1 counts as completed; any other value, or no value, counts as not completed.
    /// </summary>
    public bool IsTutorialCompleted()
    {
        if(PlayerPrefs.GetInt(isTutorialCompleted, 0) == 1)
            return true;
        return false;
    }

    public void SetTutorialAsCompleted()
    {
        PlayerPrefs.SetInt(isTutorialCompleted, 1);
    }
    
    public int GetTutorialStep()
    {
        int result = PlayerPrefs.GetInt(tutorialStep, 0);

        return result;
    }

    public void SaveTutorialStep(int step)
    {
        PlayerPrefs.SetInt(tutorialStep, step);
    }

    public void SaveRewardsCycleIndexes(int[] cycleIndexes)
    {
        PlayerPrefsX.SetIntArray(rewardCycleIndexes, cycleIndexes);
    }
    
    /// <summary>
    /// The default length is the number of entries in cardRewardsManager.rewardsPerArena, filled
    /// with 0.
    /// </summary>
    public int[] GetRewardCycleIndexes()
    {
        return PlayerPrefsX.GetIntArray(rewardCycleIndexes, 0, ServiceLocator.cardRewardsManager.rewardsPerArena.Length);
    }
    
    public void SaveChestRarityRewardsCycleIndexes(int[] cycleIndexes)
    {
        PlayerPrefsX.SetIntArray(rewardChestCycleIndexes, cycleIndexes);
    }
    
    /// <summary>
    /// The chest rarity and card type cycles both size their defaults from
    /// chestManager.chestRewardsPerArena.
    /// </summary>
    public int[] GetChestRarityRewardCycleIndexes()
    {
        return PlayerPrefsX.GetIntArray(rewardChestCycleIndexes,0, ServiceLocator.chestManager.chestRewardsPerArena.Length);
    }
    
    public void SaveCardTypeRewardsCycleIndexes(int[] cycleIndexes)
    {
        PlayerPrefsX.SetIntArray(rewardCardsCycleIndexes, cycleIndexes);
    }
    
    public int[] GetCardTypeRewardCycleIndexes()
    {
        return PlayerPrefsX.GetIntArray(rewardCardsCycleIndexes,0, ServiceLocator.chestManager.chestRewardsPerArena.Length);
    }

    /// <summary>
    /// The active index goes to ZPlayerPrefs and the three arrays to PlayerPrefsX;
    /// GetChestsSlotsState reads each from the same store.
    /// </summary>
    public void SaveChestSlotsState(int _activeIndex, int[] _slotsRarities, int[] slotsArenas, int[] slotsStatus)
    {
        ZPlayerPrefs.SetInt(PlayerPrefsPlayerActiveSlotIndexKey, _activeIndex);
        PlayerPrefsX.SetIntArray(PlayerPrefsPlayerSlotsRaritiesKey, _slotsRarities);
        PlayerPrefsX.SetIntArray(PlayerPrefsPlayerSlotsArenasKey, slotsArenas);
        PlayerPrefsX.SetIntArray(PlayerPrefsPlayerSlotsStatusKey, slotsStatus);
    }

    /// <summary>
    /// Returns the active slot index and fills the three arrays; the defaults passed are four slots
    /// with -1 rarity, -1 arena and 0 status, and -1 for the active index.
    /// </summary>
    public int GetChestsSlotsState(out int[] slotsRarities, out int[] slotsArenas, out int[] slotsStatus)
    {
        slotsRarities = PlayerPrefsX.GetIntArray(PlayerPrefsPlayerSlotsRaritiesKey, -1, 4);
        slotsArenas = PlayerPrefsX.GetIntArray(PlayerPrefsPlayerSlotsArenasKey, -1, 4);
        slotsStatus = PlayerPrefsX.GetIntArray(PlayerPrefsPlayerSlotsStatusKey, 0, 4);
        return ZPlayerPrefs.GetInt(PlayerPrefsPlayerActiveSlotIndexKey, -1, true);
    }
    
    /// <summary>
    /// Status is stored as 1 or 0; GetQuestProgress treats only 1 as active.
    /// </summary>
    public void SetQuestProgress(int progress, int questLevel, bool status)
    {
        ZPlayerPrefs.SetInt(questProgressKey, progress);
        ZPlayerPrefs.SetInt(questLevelKey, questLevel);
        ZPlayerPrefs.SetInt(questStatusKey, status ? 1 : 0);
    }
    
    public int GetQuestProgress(out int questLevel, out bool questActive)
    {
        questLevel = ZPlayerPrefs.GetInt(questLevelKey, 0, true);
        questActive = ZPlayerPrefs.GetInt(questStatusKey, 0, true) == 1;
        return ZPlayerPrefs.GetInt(questProgressKey, 0, true);
    }

    /// <summary>
    /// Clears every PlayerPrefs key, then reloads the deck, sets the tutorial back to step 0 and
    /// refreshes the menu UI.
    /// </summary>
    public void Reset()
    {
        PlayerPrefs.DeleteAll();
        ServiceLocator.cardDatabase.LoadDeck(true);
        ServiceLocator.tutorialManager.SetTutorialStep(0);
        MainMenuV2.UpdateUI(false);
    }
    
    /// <summary>
    /// Reads local prefs only: GetSavedPlayerCardData pushes the saved card values into the deck,
    /// its return value is discarded, and then the UI is refreshed.
    /// </summary>
    public void GetPlayerDataFromServer()
    {
        GetSavedPlayerCardData();
        MainMenuV2.UpdateUI();
    }
}
