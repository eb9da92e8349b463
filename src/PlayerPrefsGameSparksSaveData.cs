/*
 * Keeps the player's save data in two places: local preference storage and a GameSparks account.
 * Player name, level, cards, decks, shop lists, chest slots, reward cycles, quests and tutorial
 * progress are read and written through ZPlayerPrefs, PlayerPrefsX and PlayerPrefs. Coins, ether
 * blocks, medals and cumulative score are kept in memory and changed through GameSparks credit and
 * debit events. Before each event is sent, a local pending record of the amount and the prior
 * balance is written, and it is deleted only when the server answers without errors. When account
 * details load, any record still present is checked against the server balance, and the amount is
 * sent again if it does not match.
 */
using System;
using System.Collections.Generic;
using Fulbito.NoAdsService;
using Fulbito.SinglePlayer.Arena;
using GameSparks.Api.Responses;
using Newtonsoft.Json;
using UnityEngine;

public class PlayerPrefsGameSparksSaveData : ISaveData
{
    // player data keys
    private const string PlayerName = "playerName";
    private const string PlayerLevel = "playerLevel";
    public const string CurrentCharacterKey = "currenCharacter";
    private const string CoinsKey = "PlayerCoins";

    // player resources keys
    private const string EtherKey = "PlayerEtherBlocks";
    public const string PlayerPrefsCardsLevels = "cardsLevels";
    public const string PlayerPrefsCardsCollectables = "cardsCollectables";
    public const string PlayerPrefsPlayerCardsKey = "cards";
    public const string PlayerPrefsPlayer1CardsKey = "cards1";
    public const string PlayerPrefsPlayer2CardsKey = "cards2";
    public const string PlayerPrefsPlayer3CardsKey = "cards3";
    private const string PlayerPrefsPlayerActiveSlotIndexKey = "ActiveSlotKey";
    private const string PlayerPrefsPlayerSlotsRaritiesKey = "SlotsRaritiesKey";
    private const string PlayerPrefsPlayerSlotsArenasKey = "SlotsArenasKey";
    private const string PlayerPrefsPlayerSlotsStatusKey = "SlotsStatusKey";
    private const string minuteKey = "timeMinute";
    private const string hourKey = "timeHour";
    private const string dayKey = "day";
    private const string randomElementsKey = "randomArray";
    private const string purchasedElementsKey = "purchasedArray";
    private const string mapsRandomKey = "mapsRandom";
    private const string isTutorialCompleted = "tutorialCompleted";
    private const string tutorialStep = "tutorialStep";
    private const string rewardCycleIndexes = "Cycle";
    private const string rewardChestCycleIndexes = "ChestCycle";
    private const string rewardCardsCycleIndexes = "CardsCycle";

    /// <summary>
    /// Keys for the single quest's progress, level and active flag, which SetQuestProgress and
    /// GetQuestProgress both use.
    /// </summary>
    private const string questProgressKey = "QProgress";
    private const string questLevelKey = "QLevel";
    private const string questStatusKey = "QStatus";

    /// <summary>
    /// In-memory server balances. They are filled by accountDetailsResponse and stay 0 until it
    /// succeeds. The Save methods change them at once, without waiting for the server reply.
    /// </summary>
    private int coinResource;
    private int medalsResource;
    private int playerCumulativeScoreResource;
    private int etherBlocksResource;

    public PlayerPrefsGameSparksSaveData()
    {
        // ZPlayerPrefs is initialized with the device's unique identifier before any ZPlayerPrefs
        // call made through this instance.
        ZPlayerPrefs.Initialize("ITL_0004:ldc.i4.5", SystemInfo.deviceUniqueIdentifier);
    }

    public void GetPlayerDataFromServer()
    {
        // The request runs asynchronously. Balances and UI readiness are set only later, in
        // accountDetailsResponse.
        new GameSparks.Api.Requests.AccountDetailsRequest().Send(accountDetailsResponse);
    }

    private void accountDetailsResponse(AccountDetailsResponse response)
    {
        if (!response.HasErrors)
        {
            Debug.Log("Player data retrieved! " + response.DisplayName);
            SetPlayerName(response.DisplayName);

            // Indexing this dictionary below throws KeyNotFoundException if the account lacks any
            // of the four currencies.
            IDictionary<string, object> resources = response.Currencies.BaseData;

            // A player who finished the tutorial but still has the name "Rookie" is sent an
            // analytics event and shown the login panel. Nothing happens if no
            // GameSparksDeviceLogin object is in the scene.
            if (response.DisplayName == "Rookie" && IsTutorialCompleted())
            {
                GameSparksDeviceLogin deviceLogin = UnityEngine.Object.FindObjectOfType<GameSparksDeviceLogin>();
                if (deviceLogin != null)
                {
                    ServiceLocator.AnalyticsDispatcher.DispatchAnalytics("nameNotChangedAfterTutorial");
                    deviceLogin.ShowLoginPanel();
                }
            }

            etherBlocksResource = Convert.ToInt32(resources["etherBlock"]);
            coinResource = Convert.ToInt32(resources["coin"]);
            playerCumulativeScoreResource = Convert.ToInt32(resources["playerCumulativeScore"]);
            medalsResource = Convert.ToInt32(resources["medals"]);


            // Each pending record holds [amount, balance before the send]. Example: 100 coins plus
            // 20 stores ["20","100"]. If the server now reports 120, the credit landed and the
            // record is left alone. If it reports 100, SaveCoinsGained(20) resends and overwrites
            // the record with the server's balance as the new prior value.
            if (PlayerPrefs.HasKey("coinsTransaction"))
            {
                string[] coinsTransaction = PlayerPrefsX.GetStringArray("coinsTransaction");
                if (coinResource != int.Parse(coinsTransaction[0]) + int.Parse(coinsTransaction[1]))
                {
                    SaveCoinsGained(int.Parse(coinsTransaction[0]));
                }
            }

            if (PlayerPrefs.HasKey("etherCubeTransaction"))
            {
                string[] etherBlocks = PlayerPrefsX.GetStringArray("etherCubeTransaction");
                if (etherBlocksResource != int.Parse(etherBlocks[0]) + int.Parse(etherBlocks[1]))
                {
                    SaveEtherBlocksGained(int.Parse(etherBlocks[0]));
                }
            }

            if (PlayerPrefs.HasKey("medalsTransaction"))
            {
                string[] medals = PlayerPrefsX.GetStringArray("medalsTransaction");
                if (medalsResource != int.Parse(medals[0]) + int.Parse(medals[1]))
                {
                    SaveMedals(int.Parse(medals[0]));
                }
            }

            if (PlayerPrefs.HasKey("playerScoreTransaction"))
            {
                string[] playerCumulativeScore = PlayerPrefsX.GetStringArray("playerScoreTransaction");
                if (playerCumulativeScoreResource != int.Parse(playerCumulativeScore[0]) + int.Parse(playerCumulativeScore[1]))
                {
                    SetCumulativeScore(int.Parse(playerCumulativeScore[0]));
                }
            }
            // The session starts, the readiness flag is set and the menu UI refreshes only on a
            // successful load. The error branch below only logs.
            ServiceLocator.sessionManager.InitSession();

            HudMainMenuOutputV2.serverDataReady = true;
            MainMenuV2.UpdateUI(true);
        }
        else
        {
            Debug.Log("ERROR: " + response.Errors);
        }
    }

    public PlayerData GetSavedPlayerData()
    {
        // amountOfAi counts equipped units minus one, because the list includes the player. For
        // example, 4 equipped units give 3.
        return new PlayerData()
        {
            playerName = GetPlayerName(),
            playerLevel = GetPlayerLevel(),
            selectedHero = GetSelectedCharacter(),
            amountOfAi = ServiceLocator.cardDatabase.GetIndicesOfAllEquippedUnitsIncludingPlayer().Length - 1
        };
    }

    public void SavePlayerCardData(PlayerAllCardsData _data)
    {
        // Saves only when the levels array is non-empty or the collected array is empty. Any other
        // input is dropped without a write.
        if (_data.cardsLevel.Length != 0 || _data.cardsCollected.Length == 0)
        {
            PlayerPrefsXGameSparksSaveData.SaveCardsArray(_data.cardsLevel, _data.cardsCollected);
        }
    }

    public void SavePlayerCardData(int _index, int _collectables, int _currentLevel)
    {
        // The deck array is changed in place, so the in-memory cards and the saved arrays move
        // together.
        CardData[] cardDb = ServiceLocator.cardDatabase.GetDeck();

        // Loading through GetSavedPlayerCardData also syncs the deck with storage and extends the
        // arrays if the deck grew, so the index check below sees the current deck size.
        PlayerAllCardsData temp = GetSavedPlayerCardData();

        // An out-of-range index leaves both arrays unchanged, but they are still written back
        // below.
        if (_index >= 0 && _index < temp.cardsLevel.Length)
        {
            temp.cardsLevel[_index] = _currentLevel;
            temp.cardsCollected[_index] = _collectables;
            cardDb[_index].currentLevel = temp.cardsLevel[_index];
            cardDb[_index].collectables = temp.cardsCollected[_index];
        } 

        PlayerPrefsXGameSparksSaveData.SaveCardsArray(temp.cardsLevel, temp.cardsCollected);
    }

    public PlayerAllCardsData GetSavedPlayerCardData()
    {
        CardData[] cardDb = ServiceLocator.cardDatabase.GetDeck();

        PlayerAllCardsData savedPlayerCardData = new PlayerAllCardsData();
        
        savedPlayerCardData.cardsLevel = PlayerPrefsXGameSparksSaveData.GetCardsLevel();
        savedPlayerCardData.cardsCollected = PlayerPrefsXGameSparksSaveData.GetCardsCollected();

        // If either stored array is empty, the deck's current values seed both arrays and are
        // saved at once, so the next load takes the merge path.
        if (savedPlayerCardData.cardsLevel.Length == 0 || savedPlayerCardData.cardsCollected.Length == 0)
        {
            savedPlayerCardData.cardsLevel = new int[cardDb.Length];
            savedPlayerCardData.cardsCollected = new int[cardDb.Length];

            for (int i = 0; i < cardDb.Length; i++)
            {
                savedPlayerCardData.cardsLevel[i] = cardDb[i].currentLevel;
                savedPlayerCardData.cardsCollected[i] = cardDb[i].collectables;
            }

            SavePlayerCardData(savedPlayerCardData);
        }
        else
        {
            // Merge rule: for each index the saved arrays cover, the saved value wins and is
            // copied into the deck. Cards past the saved length keep the deck's own values. This
            // assumes the collected array is at least as long as the levels array.
            int[] finalCardLevels = new int[cardDb.Length];
            int[] finalCardCollectables = new int[cardDb.Length];

            for (int i = 0; i < cardDb.Length; i++)
            {
                if (i < savedPlayerCardData.cardsLevel.Length)
                {
                    cardDb[i].currentLevel = savedPlayerCardData.cardsLevel[i];
                    cardDb[i].collectables = savedPlayerCardData.cardsCollected[i];

                    finalCardLevels[i] = savedPlayerCardData.cardsLevel[i];
                    finalCardCollectables[i] = savedPlayerCardData.cardsCollected[i];
                }
                else
                {
                    finalCardLevels[i] = cardDb[i].currentLevel;
                    finalCardCollectables[i] = cardDb[i].collectables;
                }
            }

            for (int i = 0; i < cardDb.Length; i++)
            {
                cardDb[i].currentLevel = finalCardLevels[i];
                cardDb[i].collectables = finalCardCollectables[i];
            }

            // When the deck grew, the new cards join the stored arrays.
            if (cardDb.Length > savedPlayerCardData.cardsLevel.Length)
            {
                savedPlayerCardData.cardsLevel = finalCardLevels;
                savedPlayerCardData.cardsCollected = finalCardCollectables;
            }
        }

        return savedPlayerCardData;
    }

    #region PlayerData

    public int GetPlayerLevel()
    {
        // A missing level is stored as 1 on first read, so later reads find the key.
        if (ZPlayerPrefs.HasKey(PlayerLevel))
        {
            return ZPlayerPrefs.GetInt(PlayerLevel);
        }
        else
        {
            SetPlayerLevel(1);
            return 1;
        }
    }

    public void SetPlayerLevel(int level)
    {
        ZPlayerPrefs.SetInt(PlayerLevel, level);
    }

    public string GetPlayerName()
    {
        // A missing name is stored as an empty string on first read. accountDetailsResponse
        // overwrites it with the server display name.
        if (ZPlayerPrefs.HasKey(PlayerName))
        {
            return ZPlayerPrefs.GetString(PlayerName);
        }
        else
        {
            string defaultName = string.Empty;
            SetPlayerName(defaultName);
            return defaultName;
        }
    }

    public void SetPlayerName(string _name)
    {
        ZPlayerPrefs.SetString(PlayerName, _name);
    }

    public int[] GetPlayerCards(int _cardsIndex)
    {
        // Slots 1 to 3 map to their own arrays. Any other value, including 0 or a negative one,
        // reads the base "cards" array.
        switch (_cardsIndex)
        {
            case 1:
                return PlayerPrefsXGameSparksSaveData.GetCards1();
            case 2:
                return PlayerPrefsXGameSparksSaveData.GetCards2();
            case 3:
                return PlayerPrefsXGameSparksSaveData.GetCards3();
            default:
                return PlayerPrefsXGameSparksSaveData.GetCards();
        }
    }

    public void SavePlayerCards(int[] _indices, int[] _indices1, int[] _indices2, int[] _indices3)
    {
        PlayerPrefsXGameSparksSaveData.SaveDecksArray(_indices, _indices1, _indices2, _indices3);
    }

    public void SaveSelectedCharacter(int _character)
    {
        PlayerPrefsXGameSparksSaveData.SaveSelectedCharacter(_character);
    }

    public int GetSelectedCharacter()
    {
        return PlayerPrefsXGameSparksSaveData.ReturnSelectedCharacter();
    }

    public void SaveCurrentTime()
    {
        // Stored under hourKey as the DateTime.ToBinary value in decimal text. A reader can
        // rebuild it with long.Parse and DateTime.FromBinary.
        ZPlayerPrefs.SetString(hourKey, DateTime.Now.ToBinary().ToString());
    }

    public string GetCurrentTime()
    {
        // Returns null when no time has ever been saved, so callers must handle that case before
        // parsing.
        if (ZPlayerPrefs.HasKey(hourKey))
        {
            return ZPlayerPrefs.GetString(hourKey);
        }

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

    public int[] GetPurchasedCards()
    {
        // Unlike the random shop list, this read passes 5 and 4 as extra arguments.
        return PlayerPrefsX.GetIntArray(purchasedElementsKey, 5, 4);
    }

    public void SaveEtherBlocksGained(int _etherBlocksToAdd)
    {
        // The pending record is written before the local balance changes, so it keeps the balance
        // from before this change. accountDetailsResponse relies on this when it compares amount
        // plus prior balance with the server value.
        string[] etherBlocks = { _etherBlocksToAdd.ToString(), etherBlocksResource.ToString() };
        PlayerPrefsX.SetStringArray("etherCubeTransaction", etherBlocks);
        // Zero takes the debit branch and sends an amount of 0.
        if (_etherBlocksToAdd > 0)
        {
            etherBlocksResource += _etherBlocksToAdd;
            new GameSparks.Api.Requests.LogEventRequest().SetEventKey("RESOURCE_CREDIT").SetEventAttribute("resourceType", "etherBlock").SetEventAttribute("resourceAmount", _etherBlocksToAdd).SetEventAttribute("reasonForCredit", "EndGameBonus").Send(SaveEtherBlocksResponse);
        }
        else
        {
            // The local balance is floored at 0. For example, 10 minus 30 gives 0, while the debit
            // still sends 30 to the server.
            etherBlocksResource = etherBlocksResource + _etherBlocksToAdd > 0 ? etherBlocksResource + _etherBlocksToAdd : 0;
            new GameSparks.Api.Requests.LogEventRequest().SetEventKey("RESOURCE_DEBIT").SetEventAttribute("resourceType", "etherBlock").SetEventAttribute("resourceAmount", -_etherBlocksToAdd).SetEventAttribute("reasonForDebit", "EndGameBonus").Send(SaveEtherBlocksResponse);
        }
    }

    /// <summary>
    /// The pending record is deleted only on success. After an error it stays, so the next account
    /// load can check and resend it.
    /// </summary>
    private void SaveEtherBlocksResponse(GameSparks.Api.Responses.LogEventResponse obj)
    {
        if (!obj.HasErrors)
        {
            PlayerPrefsX.DeleteKey("etherCubeTransaction");
            Debug.Log("Resource added SaveEtherBlocksResponse");
        }
        else
        {
            Debug.Log("ERROR: " + obj.Errors);
        }
    }

    public void SaveCoinsGained(int _coinsToAdd)
    {
        // Same pattern as ether blocks: first the record [amount, prior balance], then the local
        // change, then the credit or debit event. The reply handler then clears the record.
        string[] coins = { _coinsToAdd.ToString(), coinResource.ToString() };
        PlayerPrefsX.SetStringArray("coinsTransaction", coins);
        if (_coinsToAdd > 0)
        {
            coinResource += _coinsToAdd;
            new GameSparks.Api.Requests.LogEventRequest().SetEventKey("RESOURCE_CREDIT").SetEventAttribute("resourceType", "coin").SetEventAttribute("resourceAmount", _coinsToAdd).SetEventAttribute("reasonForCredit", "EndGameBonus").Send(SaveCoinsResponse);
        }
        else
        {
            // Negative or zero amounts are debited, with the local balance clamped at 0.
            coinResource = coinResource + _coinsToAdd > 0 ? coinResource + _coinsToAdd : 0;
            new GameSparks.Api.Requests.LogEventRequest().SetEventKey("RESOURCE_DEBIT").SetEventAttribute("resourceType", "coin").SetEventAttribute("resourceAmount", -_coinsToAdd).SetEventAttribute("reasonForDebit", "EndGameBonus").Send(SaveCoinsResponse);
        }
    }

    private void SaveCoinsResponse(GameSparks.Api.Responses.LogEventResponse response)
    {
        if (!response.HasErrors)
        {
            PlayerPrefsX.DeleteKey("coinsTransaction");
            Debug.Log("Resource added SaveCoinsResponse");
        }
        else
        {
            Debug.Log("ERROR: " + response.Errors);
        }
    }

    public int GetEtherBlocks()
    {
        return etherBlocksResource;
    }

    public int GetCoins()
    {
        return coinResource;
    }

    /// <summary>
    /// Works the same way as the coin and ether methods, but under its own "medals" record and with
    /// its own credit and debit reasons.
    /// </summary>
    public void SaveMedals(int _medalsToAdd)
    {
        string[] medals = { _medalsToAdd.ToString(), medalsResource.ToString() };
        PlayerPrefsX.SetStringArray("medalsTransaction", medals);
        if (_medalsToAdd > 0)
        {
            medalsResource += _medalsToAdd;
            new GameSparks.Api.Requests.LogEventRequest().SetEventKey("RESOURCE_CREDIT").SetEventAttribute("resourceType", "medals").SetEventAttribute("resourceAmount", _medalsToAdd).SetEventAttribute("reasonForCredit", "InAppPurchase").Send(SaveMedalsResponse);
        }
        else
        {
            medalsResource = medalsResource + _medalsToAdd > 0 ? medalsResource + _medalsToAdd : 0;
            new GameSparks.Api.Requests.LogEventRequest().SetEventKey("RESOURCE_DEBIT").SetEventAttribute("resourceType", "medals").SetEventAttribute("resourceAmount", -_medalsToAdd).SetEventAttribute("reasonForDebit", "Some purchase").Send(SaveMedalsResponse);
        }
    }

    private void SaveMedalsResponse(GameSparks.Api.Responses.LogEventResponse obj)
    {
        if (!obj.HasErrors)
        {
            PlayerPrefsX.DeleteKey("medalsTransaction");
            Debug.Log("Resource added medals");
        }
        else
        {
            Debug.Log("ERROR: " + obj.Errors);
        }
    }

    public int GetMedals()
    {
        return medalsResource;
    }

    public int GetCumulativeScore()
    {
        return playerCumulativeScoreResource;
    }

    public void SetCumulativeScore(int _scoreToAdd)
    {
        // Only positive amounts send a request. For zero or negative input, the pending record is
        // written but no reply arrives to delete it, and the local score is unchanged.
        string[] newCumulativeScore = { _scoreToAdd.ToString(), playerCumulativeScoreResource.ToString() };
        PlayerPrefsX.SetStringArray("playerScoreTransaction", newCumulativeScore);
        if (_scoreToAdd > 0)
        {
            playerCumulativeScoreResource += _scoreToAdd;
            // This stores an int under the same key name in ZPlayerPrefs, separate from the
            // PlayerPrefsX record that SaveScoreResponse deletes.
            ZPlayerPrefs.SetInt("playerScoreTransaction", _scoreToAdd);
            new GameSparks.Api.Requests.LogEventRequest().SetEventKey("RESOURCE_CREDIT").SetEventAttribute("resourceType", "playerCumulativeScore").SetEventAttribute("resourceAmount", _scoreToAdd).SetEventAttribute("reasonForCredit", "InAppPurchase").Send(SaveScoreResponse);
        }
    }

    private void SaveScoreResponse(GameSparks.Api.Responses.LogEventResponse obj)
    {
        if (!obj.HasErrors)
        {
            PlayerPrefsX.DeleteKey("playerScoreTransaction");
            Debug.Log("Resource added SaveScoreResponse");
        }
        else
        {
            Debug.Log("ERROR: " + obj.Errors);
        }
    }

    public bool shouldUseRandomMap()
    {
        // Returns true when the stored value is 0. Any other stored value selects a fixed map.
        return ZPlayerPrefs.GetInt(mapsRandomKey) == 0;
    }

    /// <summary>
    /// The tutorial flags use plain PlayerPrefs rather than ZPlayerPrefs. A missing value reads as
    /// 0, which means not completed, and a missing step reads as step 0.
    /// </summary>
    public bool IsTutorialCompleted()
    {
        return PlayerPrefs.GetInt(isTutorialCompleted, 0) == 1;
    }

    public void SetTutorialAsCompleted()
    {
        PlayerPrefs.SetInt(isTutorialCompleted, 1);
    }

    public int GetTutorialStep()
    {
        return PlayerPrefs.GetInt(tutorialStep, 0);
    }
    public void SaveTutorialStep(int step)
    {
        PlayerPrefs.SetInt(tutorialStep, step);
    }

    public void SaveRewardsCycleIndexes(int[] cycleIndexes)
    {
        PlayerPrefsX.SetIntArray(rewardCycleIndexes, cycleIndexes);
    }

    public int[] GetRewardCycleIndexes()
    {
        // The expected array size is tied to the number of entries in rewardsPerArena.
        return PlayerPrefsX.GetIntArray(rewardCycleIndexes, 0, ServiceLocator.cardRewardsManager.rewardsPerArena.Length);
    }

    /// <summary>
    /// The three arrays are stored under separate keys and read back together by
    /// GetChestsSlotsState. They are meant to stay index-aligned, one entry per chest slot.
    /// </summary>
    public void SaveChestSlotsState(int _activeIndex, int[] _slotsRarities, int[] slotsArenas, int[] slotsStatus)
    {
        ZPlayerPrefs.SetInt(PlayerPrefsPlayerActiveSlotIndexKey, _activeIndex);
        PlayerPrefsX.SetIntArray(PlayerPrefsPlayerSlotsRaritiesKey, _slotsRarities);
        PlayerPrefsX.SetIntArray(PlayerPrefsPlayerSlotsArenasKey, slotsArenas);
        PlayerPrefsX.SetIntArray(PlayerPrefsPlayerSlotsStatusKey, slotsStatus);
    }

    public int GetChestsSlotsState(out int[] slotsRarities, out int[] slotsArenas, out int[] slotsStatus)
    {
        // Repeats the constructor's ZPlayerPrefs initialization, with the same arguments, before
        // reading the slot state.
        ZPlayerPrefs.Initialize("ITL_0004:ldc.i4.5", SystemInfo.deviceUniqueIdentifier);
        slotsRarities = PlayerPrefsX.GetIntArray(PlayerPrefsPlayerSlotsRaritiesKey, -1, 4);
        slotsArenas = PlayerPrefsX.GetIntArray(PlayerPrefsPlayerSlotsArenasKey, -1, 4);
        slotsStatus = PlayerPrefsX.GetIntArray(PlayerPrefsPlayerSlotsStatusKey, -1, 4);

        // Returns -1 when no active slot index has ever been saved.
        int finalActiveSlot = -1;
        if (ZPlayerPrefs.HasKey(PlayerPrefsPlayerActiveSlotIndexKey))
        {
            finalActiveSlot = ZPlayerPrefs.GetInt(PlayerPrefsPlayerActiveSlotIndexKey, -1, true);
        }

        return finalActiveSlot;
    }

    public void SaveChestRarityRewardsCycleIndexes(int[] cycleIndexes)
    {
        PlayerPrefsX.SetIntArray(rewardChestCycleIndexes, cycleIndexes);
    }

    public int[] GetChestRarityRewardCycleIndexes()
    {
        // The chest-rarity and card-type cycles both expect ChestManager.numberOfArenaRewards
        // entries.
        return PlayerPrefsX.GetIntArray(rewardChestCycleIndexes, 0, ChestManager.numberOfArenaRewards);
    }

    public void SaveCardTypeRewardsCycleIndexes(int[] cycleIndexes)
    {
        PlayerPrefsX.SetIntArray(rewardCardsCycleIndexes, cycleIndexes);
    }

    public int[] GetCardTypeRewardCycleIndexes()
    {
        return PlayerPrefsX.GetIntArray(rewardCardsCycleIndexes, 0, ChestManager.numberOfArenaRewards);
    }

    public void SetQuestProgress(int progress, int questLevel, bool status)
    {
        ZPlayerPrefs.SetInt(questProgressKey, progress);
        ZPlayerPrefs.SetInt(questLevelKey, questLevel);
        // The bool is stored as 1 or 0 and read back as true only when the value equals 1.
        ZPlayerPrefs.SetInt(questStatusKey, status ? 1 : 0);
    }

    public int GetQuestProgress(out int questLevel, out bool questActive)
    {
        // The quest level and active flag are read with 1 as their default argument, and progress
        // with 0.
        questLevel = ZPlayerPrefs.GetInt(questLevelKey, 1, true);
        questActive = ZPlayerPrefs.GetInt(questStatusKey, 1, true) == 1;
        return ZPlayerPrefs.GetInt(questProgressKey, 0, true);
    }
    #endregion

    public void Reset()
    {
        // Both stores are wiped, including the tutorial keys kept in plain PlayerPrefs and any
        // pending resource records. The in-memory balances are not touched.
        ZPlayerPrefs.DeleteAll();
        PlayerPrefs.DeleteAll();

        // The deck reload and tutorial reset run after the wipe. The menu UI is then refreshed
        // with false.
        ServiceLocator.cardDatabase.LoadDeck(true);
        ServiceLocator.tutorialManager.SetTutorialStep(0);

        MainMenuV2.UpdateUI(false);
    }
}
