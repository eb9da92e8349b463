/*
 * Reads the locally stored player profile from PlayerPrefs under the key constants below and
 * combines it with the count of equipped AI units from the card database.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SavedData {

    // Strings to Keep Unique Naming System.
    public const string PlayerName      = "playerName";
    public const string PlayerLevel     = "playerLevel";
    /// <summary>
    /// PlayerPrefs values are stored under these exact strings, so changing one makes earlier saved
    /// values unreadable under the new key.
    /// </summary>
    public const string CurrentCharacterKey = "currenCharacter";

    public static PlayerData GetSavedPlayerData(){
        PlayerData data = new PlayerData {playerName = PlayerPrefs.GetString(PlayerName), 
                                          playerLevel = PlayerPrefs.GetInt(PlayerLevel), 
                                          selectedHero = PlayerPrefs.GetInt(CurrentCharacterKey),
                                          
                                          // Remember to -1 since this also comes with the player.
                                          amountOfAi = (ServiceLocator.cardDatabase.GetIndicesOfAllEquippedUnitsIncludingPlayer()).Length - 1
                                            };
        return data;
    }

    public static int GetSavedPlayerLevel(){
        return PlayerPrefs.GetInt(PlayerLevel);
    }
}
