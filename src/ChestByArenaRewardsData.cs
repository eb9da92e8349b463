/*
 * Holds one arena's chest configuration: an inclusive player-level range, a repeating sequence of
 * chest rarities, a card-type cycle and one ChestRewardsData per chest rarity. Each query switches
 * on the rarity and forwards to the matching ChestRewardsData, with a fixed fallback for rarities
 * it does not list. Chest building passes the shared cardTypesCycle and a caller-held index by
 * ref, so the caller keeps cycle positions between calls.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ChestByArenaRewardsData", menuName = "Rewards/Chest by Arena Rewards data", order = 1)]
public class ChestByArenaRewardsData : ScriptableObject
{
    public int minPlayerLevel;
    public int maxPlayerLevel = 5;
    
    [Header("Chest rewards cycles")]
    public ChestRarity[] chestRarityCycle;
    public RewardedCardType[] cardTypesCycle;

    [Header("Chest rewards")]
    public ChestRewardsData freeChestRewardsData;
    public ChestRewardsData questChestRewardsData;
    public ChestRewardsData Tier1ChestRewardsData;
    public ChestRewardsData Tier2ChestRewardsData;
    public ChestRewardsData Tier3ChestRewardsData;
    public ChestRewardsData Tier4ChestRewardsData;

    /// <summary>
    /// Formats the tier's gold bounds as "min - max"; for example, minGold 20 and maxGold 50 give
    /// "20 - 50". Unlisted rarities give "0 - 0".
    /// </summary>
    public string GetGoldRange(ChestRarity _chestRarity)
    {
        switch (_chestRarity)
        {
            default:
                return "0 - 0";
            case ChestRarity.Free:
                return string.Format("{0} - {1}", freeChestRewardsData.minGold, freeChestRewardsData.maxGold);
            case ChestRarity.Quest:
                return string.Format("{0} - {1}", questChestRewardsData.minGold, questChestRewardsData.maxGold);
            case ChestRarity.Tier_1:
                return string.Format("{0} - {1}", Tier1ChestRewardsData.minGold, Tier1ChestRewardsData.maxGold);
            case ChestRarity.Tier_2:
                return string.Format("{0} - {1}", Tier2ChestRewardsData.minGold, Tier2ChestRewardsData.maxGold);
            case ChestRarity.Tier_3:
                return string.Format("{0} - {1}", Tier3ChestRewardsData.minGold, Tier3ChestRewardsData.maxGold);
            case ChestRarity.Tier_4:
                return string.Format("{0} - {1}", Tier4ChestRewardsData.minGold, Tier4ChestRewardsData.maxGold);
        }
    }
    /// <summary>
    /// Reads cardsPerChest from the tier's cardRarityFactor; unlisted rarities return 0.
    /// </summary>
    public int GetNumberOfCards(ChestRarity _chestRarity)
    {
        switch (_chestRarity)
        {
            default:
                return 0;
            case ChestRarity.Free:
                return freeChestRewardsData.cardRarityFactor.cardsPerChest;
            case ChestRarity.Quest:
                return questChestRewardsData.cardRarityFactor.cardsPerChest;
            case ChestRarity.Tier_1:
                return Tier1ChestRewardsData.cardRarityFactor.cardsPerChest;
            case ChestRarity.Tier_2:
                return Tier2ChestRewardsData.cardRarityFactor.cardsPerChest;
            case ChestRarity.Tier_3:
                return Tier3ChestRewardsData.cardRarityFactor.cardsPerChest;
            case ChestRarity.Tier_4:
                return Tier4ChestRewardsData.cardRarityFactor.cardsPerChest;
        }
    }

    /// <summary>
    /// Switches on the ChestRarity passed as _chestOrigin. cardTypeIndex is passed through by ref
    /// so the tier's GetChest can advance it, and unlisted rarities return Chest.TestChest().
    /// </summary>
    public Chest GetChest(ChestRarity _chestOrigin, int _playerLevel, CardData[] deck, ref int cardTypeIndex)
    {
        switch (_chestOrigin)
        {
            default:
                return Chest.TestChest();
            case ChestRarity.Free:
                return freeChestRewardsData.GetChest(_playerLevel, deck, ref cardTypeIndex, cardTypesCycle);
            case ChestRarity.Quest:
                return questChestRewardsData.GetChest(_playerLevel, deck, ref cardTypeIndex, cardTypesCycle);
            case ChestRarity.Tier_1:
                return Tier1ChestRewardsData.GetChest(_playerLevel, deck, ref cardTypeIndex, cardTypesCycle);
            case ChestRarity.Tier_2:
                return Tier2ChestRewardsData.GetChest(_playerLevel, deck, ref cardTypeIndex, cardTypesCycle);
            case ChestRarity.Tier_3:
                return Tier3ChestRewardsData.GetChest(_playerLevel, deck, ref cardTypeIndex, cardTypesCycle);
            case ChestRarity.Tier_4:
                return Tier4ChestRewardsData.GetChest(_playerLevel, deck, ref cardTypeIndex, cardTypesCycle);
        }
    }

    /// <summary>
    /// Returns the rarity at the current index, then advances and wraps; for example, with a cycle
    /// of length 3, index 2 returns element 2 and leaves the index at 0. The index must be in range
    /// on entry.
    /// </summary>
    public ChestRarity GetNextChestInCycle(ref int chestRarityIndex)
    {
        ChestRarity rarity = chestRarityCycle[chestRarityIndex];
        chestRarityIndex++;
        if (chestRarityIndex >= chestRarityCycle.Length)
            chestRarityIndex = 0;

        return rarity;
    }

    /// <summary>
    /// Both bounds are inclusive, the same rule as in ArenaRewards.
    /// </summary>
    public bool IsPlayerInRange(int playerLevel)
    {
        return playerLevel >= minPlayerLevel && playerLevel <= maxPlayerLevel;
    }

    /// <summary>
    /// Unity calls this in the editor when the asset is loaded or edited; it forwards validation to
    /// all six tier entries.
    /// </summary>
    void OnValidate()
    {
        freeChestRewardsData.OnValidate();
        questChestRewardsData.OnValidate();
        Tier1ChestRewardsData.OnValidate();
        Tier2ChestRewardsData.OnValidate();
        Tier3ChestRewardsData.OnValidate();
        Tier4ChestRewardsData.OnValidate();
    }
}
