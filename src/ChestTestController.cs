/*
 * Runs a test scene that opens chests many times and totals what they give. Start installs a new
 * card database, sorts its deck by reward type and then rarity, clones each card with zero
 * collectables, and builds one TestCard per distinct id along with per-type rarity counts. The
 * button handlers call WinChest. It asks the chest manager for a chest of the chosen or cycled
 * rarity at playerLevel, adds the chest's gold, medals and card amounts into the cloned cards
 * through cardsMap, and writes a text report that is spawned as a result line and logged. Input
 * handlers set the run count, level, rarity and cycle mode that WinChest reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ChestTestController : MonoBehaviour
{
    /// <summary>
    /// Starts at 100; OnEndTestEdit replaces it only with a parsed value above zero.
    /// </summary>
    private int testsToRun = 100;
    private int gold;
    private int medals;
    /// <summary>
    /// Stays 0 until a positive value is entered, so WinChest asks for level 0 chests before any
    /// edit.
    /// </summary>
    private int playerLevel;
    private bool useCycle;
    private ChestRarity rarityToTest;
    private List<Text> allResults = new List<Text>();

    public TestCard cardPrefab;
    public Transform cardsHolder;

    private CardData[] allCards;
    private TestCard[] allGraphicCards;

    public InputField arenaInput;
    public InputField testsInput;

    public Text rangeSummary;
    public Text meleeSummary;
    public Text tankSummary;
    public Text spellsSummary;

    public Text resultsPrefab;
    public Transform resultsHolder;

    public Dropdown rarityDropdown;
    public Text goldAndMedals;
    public Toggle cycleToggle;

    /// <summary>
    /// Maps a card id to its slot in allCards and allGraphicCards; only the first card with a given
    /// id gets an entry.
    /// </summary>
    private Dictionary<int, int> cardsMap;

    private void Start()
    {
        FillRarityDropdown();
        // Syncs the toggle with the field's initial false value so UI and state agree from the
        // start.
        cycleToggle.isOn = useCycle;

        // A fresh CardDatabase is put into ServiceLocator before the deck is read below.
        ServiceLocator.cardDatabase = new CardDatabase(null, null, "Deck");

        List<CardData> sortedAllCards = new List<CardData>(ServiceLocator.cardDatabase.GetDeck());
        // A lower reward-type value sorts first, and rarity order breaks ties, so each type's
        // cards group together from lowest to highest rarity.
        sortedAllCards.Sort((a, b) =>
        {
            var aRewardType = CardRewardsManager.GetRewardedCardType(a);
            var bRewardType = CardRewardsManager.GetRewardedCardType(b);
            int aValue = (int)aRewardType;
            int bValue = (int)bRewardType;
            if (aValue < bValue)
            {
                return -1;
            }
            if (aValue > bValue)
            {
                return 1;
            }
            return ((int)a.rarity).CompareTo((int)b.rarity);
        });

        CardData[] originalCards = sortedAllCards.ToArray();

        allCards = new CardData[originalCards.Length];
        allGraphicCards = new TestCard[originalCards.Length];
        cardsMap = new Dictionary<int, int>();

        int[] rangeCardsRarity = new int[4];
        int[] meleeCardsRarity = new int[4];
        int[] tankCardsRarity = new int[4];
        int[] spellsCardsRarity = new int[4];

        for (int i = 0; i < allCards.Length; i++)
        {
            // Instantiate clones the card object, so the collectables edits in this scene stay off
            // the database's own cards.
            allCards[i] = Instantiate(originalCards[i]);
            allCards[i].collectables = 0;
            // A repeated id gets no map entry, no TestCard and no summary count, so its
            // allGraphicCards slot stays null.
            if (!cardsMap.ContainsKey(allCards[i].id))
            {
                cardsMap.Add(allCards[i].id, i);
                TestCard instantiatedCard = Instantiate(cardPrefab);
                instantiatedCard.InitWithCard(allCards[i]);
                instantiatedCard.transform.SetParent(cardsHolder);
                // With SetParent keeping world position, the local z and scale are reset afterward
                // so the card sits flat in the holder at unit size.
                instantiatedCard.transform.SetLocalPositionZ(0f);
                instantiatedCard.transform.localScale = Vector3.one;
                allGraphicCards[i] = instantiatedCard;
                switch (CardRewardsManager.GetRewardedCardType(allCards[i]))
                {
                    case RewardedCardType.Range:
                        // Rarity is used as an index into a four-slot array, so rarity values must
                        // be 0 to 3; the C, U, R, L labels follow that index order.
                        rangeCardsRarity[(int)allCards[i].rarity]++;
                        break;
                    case RewardedCardType.Melee:
                        meleeCardsRarity[(int)allCards[i].rarity]++;
                        break;
                    case RewardedCardType.Tank:
                        tankCardsRarity[(int)allCards[i].rarity]++;
                        break;
                    case RewardedCardType.Spell:
                        spellsCardsRarity[(int)allCards[i].rarity]++;
                        break;
                    default:
                        break;
                }

                // These texts are rewritten for every distinct card, so after the loop they show
                // the final totals.
                rangeSummary.text = string.Format("Range: {0}xC {1}xU {2}xR {3}xL",
                    rangeCardsRarity[0], rangeCardsRarity[1], rangeCardsRarity[2], rangeCardsRarity[3]);
                meleeSummary.text = string.Format("Melee: {0}xC {1}xU {2}xR {3}xL",
                    meleeCardsRarity[0], meleeCardsRarity[1], meleeCardsRarity[2], meleeCardsRarity[3]);
                tankSummary.text = string.Format("Tank: {0}xC {1}xU {2}xR {3}xL",
                    tankCardsRarity[0], tankCardsRarity[1], tankCardsRarity[2], tankCardsRarity[3]);
                spellsSummary.text = string.Format("Spell: {0}xC {1}xU {2}xR {3}xL",
                    spellsCardsRarity[0], spellsCardsRarity[1], spellsCardsRarity[2], spellsCardsRarity[3]);
            }
        }
    }

    private void FillRarityDropdown()
    {
        // Enum.GetNames orders names by value, and OnChestTierChanged casts the dropdown index
        // straight to ChestRarity, so the two match only while the enum's values run 0, 1, 2 and
        // so on.
        List<string> optionsString = new List<string>(Enum.GetNames(typeof(ChestRarity)));
        rarityDropdown.AddOptions(optionsString);
    }

    public void OnResetPressed()
    {
        for (int i = 0; i < allCards.Length; i++)
        {
            allCards[i].collectables = 0;
            allGraphicCards[i].UpdateCards();
        }
        gold = 0; medals = 0;
        goldAndMedals.text = string.Format("Gold:{0} Medals:{1}", gold, medals);
        // Also calls ResetAllIndexes on the shared chest manager, so a reset reaches that
        // manager's state and not only this scene's.
        ServiceLocator.chestManager.ResetAllIndexes();
    }

    public void OnStartTestPressed()
    {
        // Gold and medals start at zero for each batch, so the shown totals cover this batch only;
        // card collectables keep adding up across batches until a reset.
        gold = 0; medals = 0;
        for (int i = 0; i < testsToRun; i++)
        {
            StringBuilder newResult = new StringBuilder("\n---- Run [" + (i + 1) + "] ----\n");
            WinChest(newResult);
            CreateResult(newResult.ToString());
            Debug.Log(newResult.ToString());
        }
        goldAndMedals.text = string.Format("Gold:{0} Medals:{1}", gold, medals);
    }

    /// <summary>
    /// The single-round button sets showUI, which also hands the chest to the opening screen; batch
    /// runs only build the report.
    /// </summary>
    private void WinChest(StringBuilder str, bool showUI = false)
    {
        ChestRarity chestToUse = rarityToTest;
        if (useCycle)
        {
            // In cycle mode the manager picks the rarity for the level, and the dropdown choice is
            // ignored.
            chestToUse = ServiceLocator.chestManager.GetNextChestRarity(playerLevel);
        }
        // A null chest adds nothing, so the report keeps only what was in str before the call.
        var chest = ServiceLocator.chestManager.GetChest(chestToUse, playerLevel, allCards, false, ChestOrigin.Free);
        if (chest != null)
        {
            gold += chest.totalGold;
            medals += chest.totalMedals;
            str.AppendFormat("Chest:{0} Gold:{1} Medals:{2}\n", chestToUse, chest.totalGold, chest.totalMedals);
            int totalCollectablesWon = 0;
            // For example, amounts {3, 5} give a total of 8, and the report reads "Cards Earned
            // [8] with [2] different".
            for (int i = 0; i < chest.cardRewardsAmounts.Length; i++)
            {
                totalCollectablesWon += chest.cardRewardsAmounts[i];
            }
            str.AppendFormat("Cards Earned [{0}] with [{1}] different:",
                totalCollectablesWon, chest.cardRewardsIndexes.Length);

            for (int i = 0; i < chest.cardRewardsIndexes.Length; i++)
            {
                // cardRewardsIndexes holds card ids that resolve through cardsMap, and
                // cardRewardsAmounts lines up with it position by position; an id that is not in
                // the map throws KeyNotFoundException.
                var cardIndex = cardsMap[chest.cardRewardsIndexes[i]];
                allCards[cardIndex].collectables += chest.cardRewardsAmounts[i];
                allGraphicCards[cardIndex].UpdateCards();
                str.AppendFormat("\nName:{0} x {1}, NewTotal:{2}",
                    allCards[cardIndex].name,
                    chest.cardRewardsAmounts[i],
                    allCards[cardIndex].collectables);
            }

            if (showUI)
            {
                ServiceLocator.chestOpeningUIManager.SwitchScreen(true, chest, false);
            }
        }
    }

    public void OnWinOneRoundPressed()
    {
        StringBuilder newResult = new StringBuilder();
        // Totals are zeroed first, so the label shows just this one chest's gold and medals.
        gold = 0; medals = 0;
        WinChest(newResult, true);
        goldAndMedals.text = string.Format("Gold:{0} Medals:{1}", gold, medals);
        Debug.Log(newResult.ToString());
        CreateResult(newResult.ToString());
    }

    private void CreateResult(string data)
    {
        Text newResult = Instantiate(resultsPrefab);
        newResult.text = data;
        newResult.transform.SetParent(resultsHolder);
        newResult.transform.SetLocalPositionZ(0f);
        newResult.transform.localScale = Vector3.one;
        // Kept in allResults so OnClearResultsPressed can destroy these lines later.
        allResults.Add(newResult);
    }

    public void OnClearResultsPressed()
    {
        for (int i = 0; i < allResults.Count; i++)
        {
            Destroy(allResults[i].gameObject);
        }
        allResults.Clear();
        gold = 0;
        medals = 0;
        goldAndMedals.text = string.Format("Gold:{0} Medals:{1}", gold, medals);
    }

    public void OnEndTestEdit(string newTests)
    {
        var value = 0;
        // Text that does not parse is left in the field unchanged; zero or a negative number puts
        // the previous count back in the field.
        if (int.TryParse(newTests, out value))
        {
            if (value > 0)
            {
                testsToRun = value;
            }
            else
            {
                testsInput.text = testsToRun.ToString();
            }
        }
    }

    public void OnEndArenaEdit(string newArena)
    {
        var value = 0;
        if (int.TryParse(newArena, out value))
        {
            if (value > 0)
            {
                playerLevel = value;
            }
            else
            {
                arenaInput.text = playerLevel.ToString();
            }
        }
    }

    public void OnChestTierChanged(int newValue)
    {
        rarityToTest = (ChestRarity)newValue;
    }

    public void OnUseCycleToggleChanged(bool newValue)
    {
        // The new mode is read on the next WinChest call.
        useCycle = newValue;
    }
}
