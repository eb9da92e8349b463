/*
 * Puts the game on its main menu for a test, over a fixed test deck, hero deck and chest table
 * registered as resources. Play resets the engine, prefs, the local backend and the services, and
 * makes a logged-in profile with the tutorial done. It runs an optional hook to alter the saved
 * data before any scene loads, then runs frames until MainMenu is active and grants the coins and
 * medals asked for. Log sends the console to a writer the test can search, and End restores
 * standard output and forgets the services. Click, Wait, Shown and Text drive and read the scene
 * by object name.
 */
using System.IO;
using System.Reflection;
using GameSparks.Core;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

// The main menu as the player opens it (logged in, tutorial done), over a small deck of known values: cards 0..19 are units,
// 20..23 spells; hero 1 carries 5 units and 3 spells, hero 2 six and two, hero 3 four and four.
static class MenuKit
{
    /// <summary>
    /// Set by each Play to the menu found after its first ten frames; loading the scene again later
    /// does not update it.
    /// </summary>
    public static HudMainMenuOutputV2 hud;

    // What the game prints from now on (Debug.Log, analytics, opened pages).
    public static StringWriter Log()
    {
        StringWriter log = new StringWriter();
        // SetOut swaps the writer for the whole process, so after a second call the first writer
        // receives nothing more.
        System.Console.SetOut(log);
        return log;
    }

    public static void Play(int coins = 0, int medals = 0, string firstScene = "MainMenu", System.Action saved = null)
    {
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        File.Delete("GameSparks.json");
        LocalBackend.Reset();
        ForgetServices();
        ServiceLocator.UseLocation(0);
        ServiceLocator.SaveSystem = new PlayerPrefsGameSparksSaveData();
        ServiceLocator.SaveSystem.SetTutorialAsCompleted();
        GameSparksDeviceLogin.alreadyLoggedIn = false;
        HudMainMenuOutputV2.serverDataReady = false;
        // The chained assignment clears all three pending count-up amounts left by a result
        // screen.
        HudMainMenuOutputV2.coinsToReward = HudMainMenuOutputV2.medalsToReward = HudMainMenuOutputV2.etherToReward = 0;
        ABTest_SkipTutorial.flag = MainMenuWatchLoseAd.mustShowRateUsPopUp = MainMenuWatchLoseAd.mustShowAd = false;
        // The hook runs after the defaults and before any scene loads, so it can swap the save
        // system or write prefs that the first scene then reads.
        if (saved != null)
            saved();
        // The test deck, heroes and chest table are registered before the first scene so the menu
        // loads them instead of the game's own.
        Scenes.RegisterAll();
        EngineHost.RegisterResource("Deck", Deck());
        EngineHost.RegisterResource("HeroesDeck", Heroes());
        EngineHost.RegisterResource("AllArenasChestRewardsData", Chests());
        EngineHost.LoadFirstScene(firstScene);
        // There is no frame limit: a start from SplashScreen runs through its other scenes until
        // the menu is active.
        while (SceneManager.GetActiveScene().name != "MainMenu")
            EngineHost.Frame();
        EngineHost.RunFrames(10);
        hud = Object.FindObjectOfType<HudMainMenuOutputV2>();
        // Coins and medals are saved once the menu is up, then UpdateUI and two frames put them on
        // the labels.
        ServiceLocator.SaveSystem.SaveCoinsGained(coins);
        ServiceLocator.SaveSystem.SaveMedals(medals);
        MainMenuV2.UpdateUI();
        EngineHost.RunFrames(2);
    }

    // Forgets the services (the test deck's card database among them) and gives the console back, for the next test.
    public static void End()
    {
        ForgetServices();
        // AutoFlush makes later writes appear without an explicit flush.
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
    }

    static void ForgetServices()
    {
        // Sets the private static m_dataSet to two empty entries, so every service, including the
        // card database built from the test deck, is created anew on next use.
        typeof(ServiceLocator).GetField("m_dataSet", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new ServiceLocatorData[2]);
    }

    public static void Click(string name)
    {
        // Checking first gives a readable failure instead of a click on nothing.
        Assert(Commands.Find(name) != null, "nothing active named " + name);
        UnityEngine.EventSystems.EventSystem.SimulateClick(Commands.Find(name));
        // Two frames let the click's handlers and any opened panel run.
        EngineHost.RunFrames(2);
    }

    // Long waits (chest, quest and shop timers) in at most 600 frames of a second or more.
    public static void Wait(float seconds)
    {
        // Frames last max(1 s, seconds/600), so a wait of 600 seconds or more takes 600 frames and
        // shorter ones take one-second frames. For example, Wait(601) runs 600 frames of about
        // 1.0017 s, and Wait(4) runs four one-second frames. The fixed step follows the frame
        // length, and both are restored afterwards.
        EngineHost.frameTime = Time.fixedDeltaTime = Mathf.Max(1f, seconds / 600f);
        EngineHost.RunSeconds(seconds);
        EngineHost.frameTime = 1f / 30f;
        Time.fixedDeltaTime = 0.05f;
        EngineHost.RunFrames(2);
    }

    public static bool Shown(string name)
    {
        return Commands.Find(name) != null;
    }

    public static string Text(string name)
    {
        GameObject go = Commands.Find(name);
        // TextMeshPro labels are read first and UnityEngine.UI.Text otherwise; an object with
        // neither throws.
        return go.GetComponent<TextMeshProUGUI>() != null ? go.GetComponent<TextMeshProUGUI>().text : go.GetComponent<UnityEngine.UI.Text>().text;
    }

    /// <summary>
    /// Throws xUnit's own exception so a failed check is reported as a failed test.
    /// </summary>
    static void Assert(bool condition, string message)
    {
        if (!condition)
            throw new Xunit.Sdk.XunitException(message);
    }

    static DeckData Deck()
    {
        DeckData deck = ScriptableObject.CreateInstance<DeckData>();
        deck.deck = new CardData[24];
        for (int i = 0; i < deck.deck.Length; i++)
        {
            CardData card;
            if (i < 20)
            {
                UnitCardData unit = ScriptableObject.CreateInstance<UnitCardData>();
                // Unit types cycle through the first three EnemyType values by card index.
                unit.stats = new AiStats { type = (EnemyType)(i % 3) };
                unit.maxLevelStats = new AiStats { type = unit.stats.type };
                card = unit;
            }
            else
            {
                SpellCardData spell = ScriptableObject.CreateInstance<SpellCardData>();
                // The three spell fields share one array.
                spell.stepsOfDuration = spell.stepsOfCoolDown = spell.power = new[] { 10, 20, 30, 40, 50 };
                card = spell;
            }
            card.name = "Card " + i;
            // Every fourth card (index 3, 7, ..., 23) gets rarity 2; the others alternate 0 and 1,
            // so card 0 is 0 and card 1 is 1.
            card.rarity = (CardRarity)(i % 4 == 3 ? 2 : i % 2);
            card.currentLevel = 1;
            card.MaxLevel = 5;
            // Cards 16 to 19 unlock at level 3; the other units and every spell are open from the
            // start.
            card.unlockLevel = i < 16 || i >= 20 ? 0 : 3;
            deck.deck[i] = card;
        }
        deck.tutorialDeck = new CardData[0];
        deck.heroesBotDeck = new CardData[0];
        // One table for every rarity, indexed by the current level. A level 1 card needs 2 copies
        // and 5 coins to reach level 2, and a level 2 card needs 4 copies and 20 coins.
        CardLevelingData levels = new CardLevelingData { cardsNeeded = new[] { 0, 2, 4, 10, 20, 50 }, goldCost = new[] { 0, 5, 20, 50, 150, 400 } };
        deck.levelingPerRarity = new CardLevelingDataArr { common = levels, uncommon = levels, rare = levels, legendary = levels };
        deck.cardsGoldCostForShop = new CardShopCost { goldCostForCommonShopCard = 20, goldCostForUncommonShopCard = 50, goldCostForRareShopCard = 100, goldCostForLegendaryShopCard = 500 };
        return deck;
    }

    static HeroDeck Heroes()
    {
        HeroDeck heroes = ScriptableObject.CreateInstance<HeroDeck>();
        heroes.heroesDeck = new HeroeData[3];
        for (int i = 0; i < 3; i++)
        {
            heroes.heroesDeck[i] = ScriptableObject.CreateInstance<HeroeData>();
            heroes.heroesDeck[i].name = "Hero " + (i + 1);
            heroes.heroesDeck[i].heroStats = new OurPlayerStats();
            heroes.heroesDeck[i].numberOfAi = 5 + (i == 1 ? 1 : 0) - (i == 2 ? 1 : 0);
            // Spells fill the rest of an eight-card deck after the units.
            heroes.heroesDeck[i].numberOfSpells = 8 - heroes.heroesDeck[i].numberOfAi;
        }
        return heroes;
    }

    // One band for every level: chests cycle Tier_1, Tier_2; tier 1 unlocks in 10 minutes (a medal per 5), the free chest every 2 minutes.
    static AllArenasChestRewardsData Chests()
    {
        AllArenasChestRewardsData data = ScriptableObject.CreateInstance<AllArenasChestRewardsData>();
        ChestByArenaRewardsData band = ScriptableObject.CreateInstance<ChestByArenaRewardsData>();
        band.minPlayerLevel = 1;
        band.maxPlayerLevel = 100;
        band.chestRarityCycle = new[] { ChestRarity.Tier_1, ChestRarity.Tier_2 };
        band.cardTypesCycle = new[] { RewardedCardType.Melee, RewardedCardType.Spell };
        band.freeChestRewardsData = Rewards(10, 0, 1);
        band.questChestRewardsData = Rewards(20, 2, 2);
        band.Tier1ChestRewardsData = Rewards(30, 1, 2);
        band.Tier2ChestRewardsData = Rewards(60, 3, 4);
        band.Tier3ChestRewardsData = Rewards(90, 5, 6);
        band.Tier4ChestRewardsData = Rewards(120, 8, 8);
        data.chestsRewardsPerArena = new[] { band };
        data.freeChestDuration.minutesOfDuration = 2;
        data.tier1ChestDuration.minutesOfDuration = 10;
        data.tier2ChestDuration.minutesOfDuration = 30;
        data.tier1SecondsPerMedal = 300;
        return data;
    }

    static ChestRewardsData Rewards(int gold, int medals, int cards)
    {
        // Minimum and maximum are equal, so each chest pays a fixed amount, e.g. a Tier_1 chest
        // gives 30 gold, 1 medal and 2 cards.
        ChestRewardsData rewards = new ChestRewardsData { minGold = gold, maxGold = gold, minMedals = medals, maxMedals = medals };
        rewards.cardRarityFactor.cardsPerChest = cards;
        return rewards;
    }
}
