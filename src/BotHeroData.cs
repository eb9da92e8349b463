/*
 * Builds the opposing bot for a match. SetNewBotToUse picks a hero number from 1 to 3.
 * GetBotPlayer turns that number into player data with 3, 4 or 5 AIs. GetRemoteSpawnData then
 * places that hero plus that many distinct AI units on the remote team. The calls share
 * botHeroToUse and numOfAIs, so they must run in that order for the spawn list to match the AI
 * count announced in the player data.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "BotHeroData", menuName = "CardData/Bot Hero Data", order = 1)]
public class BotHeroData : ScriptableObject
{
    public int[] indexesOfAIsToUse;
    int botHeroToUse;
    int numOfAIs = 3;

    public void SetNewBotToUse()
    {
        // The integer overload excludes its upper bound, so the result is 1, 2 or 3.
        botHeroToUse = Random.Range(1, 4);
    }

    public PlayerDataToSend GetBotPlayer()
    {
        NameDefiner names = new NameDefiner();

        // Reset before the switch, so hero 1, or any value the switch does not list, gets 3 AIs.
        numOfAIs = 3;

        switch (botHeroToUse)
        {
            case 2:
                numOfAIs = 4;
                break;
            case 3:
                numOfAIs = 5;

                break;
        }

        PlayerDataToSend _botPlayer = new PlayerDataToSend(names.GetRandomPlayerName(),
            ServiceLocator.SaveSystem.GetPlayerLevel(),
            numOfAIs, botHeroToUse);


        return _botPlayer;
    }

    public CharacterPlacementMessage GetRemoteSpawnData(UnifiedSimulationController _controller)
    {
        // Slot 0 holds the hero and slots 1 to numOfAIs hold AIs, so indexesOfAIsToUse needs at
        // least numOfAIs entries.
        CharacterSpawnData[] _spawnData = new CharacterSpawnData[numOfAIs + 1];

        PlaceUnitsSystem _placeUnitSystem = _controller.editorReferences.placeUnitSystemUI.placeSystem;

        // The hero number is stored negated in cardIndex, e.g. hero 2 becomes -2.
        _spawnData[0] = new CharacterSpawnData(_placeUnitSystem.GetRandomSpawnPoint(10), -botHeroToUse,
            ServiceLocator.SaveSystem.GetPlayerLevel(), Team.Remote);


        List<int> indexesOfAvailableAis = new List<int>();
        indexesOfAvailableAis.AddRange(indexesOfAIsToUse);

        for (int i = 1; i < _spawnData.Length; i++)
        {
            int indexToUse = Random.Range(0, indexesOfAvailableAis.Count);
            int indexOfRandomUnit = indexesOfAvailableAis[indexToUse];
            // Removing the drawn entry means no AI index is picked twice.
            indexesOfAvailableAis.RemoveAt(indexToUse);

            CardData _cardToSpawn = ServiceLocator.cardDatabase.GetDeck()[indexOfRandomUnit];

            _spawnData[i] = new CharacterSpawnData(_placeUnitSystem.GetRandomSpawnPoint(i + 10), indexOfRandomUnit,
                _cardToSpawn.currentLevel, Team.Remote);
        }

        CharacterPlacementMessage _returnData = new CharacterPlacementMessage(_spawnData);
        return _returnData;
    }
}
