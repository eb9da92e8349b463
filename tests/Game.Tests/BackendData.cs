using UnityEngine;

// Test data for the backend tests where the game's resources are not there yet: a 23-card deck, three heroes and the chest
// durations (free chest 1 h).
static class BackendData
{
    internal static void Register()
    {
        if (Resources.Load<DeckData>("Deck") == null)
        {
            DeckData deck = ScriptableObject.CreateInstance<DeckData>();
            deck.deck = new CardData[23];
            for (int i = 0; i < deck.deck.Length; i++)
                deck.deck[i] = ScriptableObject.CreateInstance<CardData>();
            deck.tutorialDeck = new CardData[0];
            deck.heroesBotDeck = new CardData[0];
            EngineHost.RegisterResource("Deck", deck);
        }
        if (Resources.Load<HeroDeck>("HeroesDeck") == null)
        {
            HeroDeck heroes = ScriptableObject.CreateInstance<HeroDeck>();
            heroes.heroesDeck = new HeroeData[3];
            for (int i = 0; i < 3; i++)
                heroes.heroesDeck[i] = ScriptableObject.CreateInstance<HeroeData>();
            EngineHost.RegisterResource("HeroesDeck", heroes);
        }
        if (Resources.Load<AllArenasChestRewardsData>("AllArenasChestRewardsData") == null)
        {
            AllArenasChestRewardsData chests = ScriptableObject.CreateInstance<AllArenasChestRewardsData>();
            chests.chestsRewardsPerArena = new ChestByArenaRewardsData[0];
            chests.freeChestDuration.hoursOfDuration = 1;
            EngineHost.RegisterResource("AllArenasChestRewardsData", chests);
        }
    }
}
