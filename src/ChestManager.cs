using UnityEngine;

/// <summary>
/// Chests: the four chest slots (tier, player level and status per slot, one slot unlocking at a time on the
/// "chestSlot" timer), the free chest timer, and the chest contents from the band of levels in AllArenasChestRewardsData.
/// Slot state and the per-band cycle indexes go through ServiceLocator.SaveSystem.
/// </summary>
public class ChestManager
{
    const string chestRewardsDataResourceName = "AllArenasChestRewardsData";
    const int slotReady = 1;
    const int slotWaiting = 0;

    public static int numberOfArenaRewards;

    public ChestByArenaRewardsData[] chestRewardsPerArena;

    private AllArenasChestRewardsData data;
    private int activeSlotIndex = -1;
    private int[] slotsTiers;
    private int[] slotsStatus;
    private int[] slotsPlayerLevels;
    private int[] chestRarityCycleIndexes;
    private int[] cardTypeCycleIndexes;

    public ChestManager()
    {
        data = Resources.Load<AllArenasChestRewardsData>(chestRewardsDataResourceName);
        chestRewardsPerArena = data.chestsRewardsPerArena;
        numberOfArenaRewards = chestRewardsPerArena.Length;
        activeSlotIndex = ServiceLocator.SaveSystem.GetChestsSlotsState(out slotsTiers, out slotsPlayerLevels, out slotsStatus);
    }

    public int ActiveSlotIndex
    {
        get { return activeSlotIndex; }
    }

    public int[] CurrentSlotsTiers
    {
        get { return slotsTiers; }
    }

    public int[] CurrentSlotsStatus
    {
        get { return slotsStatus; }
    }

    public int[] CurrentSlotsPlayerLevels
    {
        get { return slotsPlayerLevels; }
    }

    /// <summary>
    /// The chest of the given tier for the band of playerLevel. The band's card-type cycle advances in memory; it is
    /// saved only when saveCycle is true (the test scene draws without saving).
    /// </summary>
    public Chest GetChest(ChestRarity rarity, int playerLevel, CardData[] deck, bool saveCycle, ChestOrigin origin)
    {
        LoadCycles();
        int arena = GetArenaIndex(playerLevel);
        Chest chest = chestRewardsPerArena[arena].GetChest(rarity, playerLevel, deck, ref cardTypeCycleIndexes[arena]);
        chest.rarity = rarity;
        chest.type = origin;
        if (saveCycle)
            ServiceLocator.SaveSystem.SaveCardTypeRewardsCycleIndexes(cardTypeCycleIndexes);
        return chest;
    }

    /// <summary>
    /// The next tier of the band's chest cycle; the cycle position is saved.
    /// </summary>
    public ChestRarity GetNextChestRarity(int playerLevel)
    {
        LoadCycles();
        int arena = GetArenaIndex(playerLevel);
        ChestRarity rarity = chestRewardsPerArena[arena].GetNextChestInCycle(ref chestRarityCycleIndexes[arena]);
        ServiceLocator.SaveSystem.SaveChestRarityRewardsCycleIndexes(chestRarityCycleIndexes);
        return rarity;
    }

    public void ResetAllIndexes()
    {
        chestRarityCycleIndexes = new int[numberOfArenaRewards];
        cardTypeCycleIndexes = new int[numberOfArenaRewards];
        ServiceLocator.SaveSystem.SaveChestRarityRewardsCycleIndexes(chestRarityCycleIndexes);
        ServiceLocator.SaveSystem.SaveCardTypeRewardsCycleIndexes(cardTypeCycleIndexes);
    }

    public string GetChestName(ChestRarity rarity)
    {
        switch (rarity)
        {
            case ChestRarity.Free:
                return data.freeTierChestName;
            case ChestRarity.Quest:
                return data.questTierChestName;
            case ChestRarity.Tier_1:
                return data.tier1ChestName;
            case ChestRarity.Tier_2:
                return data.tier2ChestName;
            case ChestRarity.Tier_3:
                return data.tier3ChestName;
            default:
                return data.tier4ChestName;
        }
    }

    /// <summary>
    /// Medal price in the store; the free and quest chests are not sold (0).
    /// </summary>
    public int GetChestStorePriceInMEdals(ChestRarity rarity)
    {
        switch (rarity)
        {
            case ChestRarity.Tier_1:
                return data.tier1StoreMedalsCost;
            case ChestRarity.Tier_2:
                return data.tier2StoreMedalsCost;
            case ChestRarity.Tier_3:
                return data.tier3StoreMedalsCost;
            case ChestRarity.Tier_4:
                return data.tier4StoreMedalsCost;
            default:
                return 0;
        }
    }

    public string GetGoldRange(ChestRarity rarity, int playerLevel)
    {
        return chestRewardsPerArena[GetArenaIndex(playerLevel)].GetGoldRange(rarity);
    }

    public int GetNumberOfCards(ChestRarity rarity, int playerLevel)
    {
        return chestRewardsPerArena[GetArenaIndex(playerLevel)].GetNumberOfCards(rarity);
    }

    /// <summary>
    /// Unlock time in seconds; the quest chest has no duration of its own (0).
    /// </summary>
    public int GetChestBaseDuration(ChestRarity rarity)
    {
        switch (rarity)
        {
            case ChestRarity.Free:
                return data.freeChestDuration.GetDurationInSeconds();
            case ChestRarity.Tier_1:
                return data.tier1ChestDuration.GetDurationInSeconds();
            case ChestRarity.Tier_2:
                return data.tier2ChestDuration.GetDurationInSeconds();
            case ChestRarity.Tier_3:
                return data.tier3ChestDuration.GetDurationInSeconds();
            case ChestRarity.Tier_4:
                return data.tier4ChestDuration.GetDurationInSeconds();
            default:
                return 0;
        }
    }

    /// <summary>
    /// Medals to open a chest of this tier now: one per started SecondsPerMedal of the time left.
    /// </summary>
    public int GetChestFastOpenPrice(ChestRarity rarity, int secondsLeft)
    {
        int secondsPerMedal;
        switch (rarity)
        {
            case ChestRarity.Tier_1:
                secondsPerMedal = data.tier1SecondsPerMedal;
                break;
            case ChestRarity.Tier_2:
                secondsPerMedal = data.tier2SecondsPerMedal;
                break;
            case ChestRarity.Tier_3:
                secondsPerMedal = data.tier3SecondsPerMedal;
                break;
            case ChestRarity.Tier_4:
                secondsPerMedal = data.tier4SecondsPerMedal;
                break;
            default:
                return 0;
        }
        if (secondsLeft <= 0 || secondsPerMedal <= 0)
            return 0;
        return (secondsLeft + secondsPerMedal - 1) / secondsPerMedal;
    }

    /// <summary>
    /// The open-now price of the chest that is unlocking (0 when none is).
    /// </summary>
    public int GetActiveChestFastOpenPrice(int secondsLeft)
    {
        if (activeSlotIndex < 0 || slotsTiers[activeSlotIndex] < 0)
            return 0;
        return GetChestFastOpenPrice((ChestRarity)slotsTiers[activeSlotIndex], secondsLeft);
    }

    /// <summary>
    /// Puts a chest (tier, player level) in a slot, or empties it with tier -1. Emptying the unlocking slot stops it.
    /// </summary>
    public void SetChestSlotData(int slot, int tier, int playerLevel, bool isReady)
    {
        slotsTiers[slot] = tier;
        slotsPlayerLevels[slot] = playerLevel;
        slotsStatus[slot] = isReady ? slotReady : slotWaiting;
        if (tier < 0 && slot == activeSlotIndex)
            activeSlotIndex = -1;
        SaveSlots();
    }

    /// <summary>
    /// Starts unlocking the chest in the slot on the "chestSlot" timer.
    /// </summary>
    public void StartSlotChestTimer(int slot)
    {
        activeSlotIndex = slot;
        slotsStatus[slot] = slotWaiting;
        SaveSlots();
        ServiceLocator.sessionManager.ResetTimerWithNewDuration("chestSlot", GetChestBaseDuration((ChestRarity)slotsTiers[slot]), true);
    }

    public void StartFreeChestTimer()
    {
        ServiceLocator.sessionManager.ResetTimerWithNewDuration("free", GetChestBaseDuration(ChestRarity.Free), true);
    }

    /// <summary>
    /// Finishes the unlocking chest at once (it becomes ready); false when no chest is unlocking.
    /// </summary>
    public bool DeliverCurrentlyActiveChest()
    {
        if (activeSlotIndex < 0)
            return false;
        FreeActiveSlotAndSetAsReady();
        return true;
    }

    public void FreeActiveSlotAndSetAsReady()
    {
        if (activeSlotIndex < 0)
            return;
        slotsStatus[activeSlotIndex] = slotReady;
        activeSlotIndex = -1;
        SaveSlots();
    }

    /// <summary>
    /// The first empty slot, or -1 when all are taken.
    /// </summary>
    public int GetFreeChestSlot()
    {
        for (int i = 0; i < slotsTiers.Length; ++i)
        {
            if (slotsTiers[i] < 0)
                return i;
        }
        return -1;
    }

    private int GetArenaIndex(int playerLevel)
    {
        for (int i = 0; i < chestRewardsPerArena.Length; ++i)
        {
            if (chestRewardsPerArena[i].IsPlayerInRange(playerLevel))
                return i;
        }
        return chestRewardsPerArena.Length - 1;
    }

    /// <summary>
    /// Read on first use, not in the constructor: the offline save store asks ServiceLocator.chestManager for the band count.
    /// </summary>
    private void LoadCycles()
    {
        if (chestRarityCycleIndexes == null)
            chestRarityCycleIndexes = Fit(ServiceLocator.SaveSystem.GetChestRarityRewardCycleIndexes());
        if (cardTypeCycleIndexes == null)
            cardTypeCycleIndexes = Fit(ServiceLocator.SaveSystem.GetCardTypeRewardCycleIndexes());
    }

    private static int[] Fit(int[] saved)
    {
        int[] result = new int[numberOfArenaRewards];
        for (int i = 0; i < result.Length && i < saved.Length; ++i)
            result[i] = saved[i];
        return result;
    }

    private void SaveSlots()
    {
        ServiceLocator.SaveSystem.SaveChestSlotsState(activeSlotIndex, slotsTiers, slotsPlayerLevels, slotsStatus);
    }
}
