/*
 * Mirrors card progress, the four decks and the selected character between static fields and a
 * GameSparks backend, using LogEventRequest events keyed by the player's ID. Awake sets up
 * ZPlayerPrefs and seeds the statics from local card arrays and built-in default decks. Each Save
 * method caches its input, joins arrays into comma-separated strings and sends an event; on an
 * error response it writes the cached values to local prefs instead. Each Get method sends a
 * request and parses the first record of the response into the static cache, and for decks and
 * character also into the card database and menu UI. Every request is skipped while the player ID
 * is null.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

/// <summary>
/// All state lives in static fields, so it is shared by every instance and read through the static
/// accessors at the end.
/// </summary>
public class PlayerPrefsXGameSparksSaveData : MonoBehaviour
{
    /// <summary>
    /// Last known card levels and collectables, parallel arrays indexed by deck position; on a save
    /// error these are what gets written to local prefs.
    /// </summary>
    private static int[] cardsLevelGlobal;
    private static int[] cardsCollectedGlobal;

    /// <summary>
    /// Cached deck index arrays; the same eight-card defaults appear in Awake, in the deck response
    /// handler and in the lazy getters.
    /// </summary>
    private static int[] cards;
    private static int[] cards1;
    private static int[] cards2;
    private static int[] cards3;

    private static int selectedCharacter;

    /// <summary>
    /// Initializes ZPlayerPrefs with the device's unique ID and reloads the card arrays from the
    /// same key strings PlayerPrefsSaveData writes. Until it runs, the decks are null and the Get
    /// accessors supply their defaults.
    /// </summary>
    private void Awake()
    {
        ZPlayerPrefs.Initialize("ZPLAYERPREFS_PASSWORD", SystemInfo.deviceUniqueIdentifier);
        cardsLevelGlobal = PlayerPrefsX.GetIntArray("cardsLevels");
        cardsCollectedGlobal = PlayerPrefsX.GetIntArray("cardsCollectables");

        cards = new int[]{8, 10, 5, 19, 17, 20, 21, 22};
        cards1 = new int[]{8, 10, 5, 19, 17, 20, 21, 22};
        cards2 = new int[]{8, 10, 5, 12, 17, 20, 21, 22};
        cards3 = new int[]{8, 10, 5, 12, 4, 20, 21, 22};
        
        // The default character here is 1, while a missing key in PlayerPrefsSaveData reads as 0.
        selectedCharacter = 1;
    }

    #region CardsLevelAndCollectables

    /// <summary>
    /// Caches the arrays first, so a failed send can fall back to them, then sends each as text;
    /// for example, levels {3,1,2} become "3,1,2".
    /// </summary>
    public static void SaveCardsArray(int[] cardsLevel, int[] cardsCollected)
    {
        if (GameSparksPlayerData.playerID == null)return;
        cardsLevelGlobal = cardsLevel;
        cardsCollectedGlobal = cardsCollected;
        
        // This first conversion holds the levels, and the second one holds the collectables.
        string[] ArrayColectedToString = Array.ConvertAll(cardsLevel, x => x.ToString());

         resultCardsLevel = string.Join(",", ArrayColectedToString);
        string[] ArrayLevelToString = Array.ConvertAll(cardsCollected, x => x.ToString());

        resultCardsCollected = string.Join(",", ArrayLevelToString);

        new LogEventRequest()
            .SetEventKey("SAVE_PLAYER_CARDS")
            .SetEventAttribute("memberID", GameSparksPlayerData.playerID)
            .SetEventAttribute("cardsLevel", resultCardsLevel)
            .SetEventAttribute("cardsCollected", resultCardsCollected)
            .Send(SaveCardsResponse);
    }

    /// <summary>
    /// On success it only logs; on error it writes the cached arrays to the local PlayerPrefsX keys
    /// so the values are kept on the device.
    /// </summary>
    private static void SaveCardsResponse(LogEventResponse response)
    {
        if (!response.HasErrors)
        {
            Debug.Log("Everything was saved correctly");
        }
        else
        {
            Debug.Log("Error saving cards... \n " + response.Errors.JSON.ToString());
            PlayerPrefsX.SetIntArray("cardsLevels", cardsLevelGlobal);
            PlayerPrefsX.SetIntArray("cardsCollectables", cardsCollectedGlobal);
        }
    }
    /// <summary>
    /// The call is asynchronous: the result arrives later in GetSavedPlayerCardsResponse, and the
    /// caches keep their old values until then.
    /// </summary>
    public static void GetSavedCards()
    {
        if (GameSparksPlayerData.playerID == null)return;
        new LogEventRequest()
            .SetEventKey("GET_PLAYER_CARDS")
            .SetEventAttribute("memberID", GameSparksPlayerData.playerID)
            .Send(GetSavedPlayerCardsResponse);
    }

    private static void GetSavedPlayerCardsResponse(LogEventResponse response)
    {
        if (!response.HasErrors)
        {
            GSData data = response.ScriptData;
            // The script data is parsed from JSON into a dictionary whose cardsInfo list holds
            // stored records; only the first record is used, and an empty list leaves the caches
            // unchanged.
            IDictionary<string, object> myResponseCards = GSJson.From(data.JSON) as IDictionary<string, object>;
            List<object> myResponseCardsList = myResponseCards["cardsInfo"] as List<object>;
            if (myResponseCardsList.Count > 0)
            {
                IDictionary<string, object> savedPlayerCards = myResponseCardsList[0] as IDictionary<string, object>;
                // Each field is comma-separated text, and every piece must parse as an int; for
                // example, "3,1,2" gives {3,1,2}.
                string[] savedArrayLevelsString = savedPlayerCards["cardsLevel"].ToString().Split(',');
                string[] savedArrayCollectedString = savedPlayerCards["cardsCollected"].ToString().Split(',');
                cardsLevelGlobal = Array.ConvertAll(savedArrayLevelsString, int.Parse);
                cardsCollectedGlobal = Array.ConvertAll(savedArrayCollectedString, int.Parse);
                // After the caches are updated, the save system's GetSavedPlayerCardData is called
                // and its result is discarded.
                ServiceLocator.SaveSystem.GetSavedPlayerCardData();
            }
        }
        else
        {
            // On error the caches are reloaded from local prefs.
            Debug.Log("Error while getting cards... \n " + response.Errors.JSON.ToString());
            cardsLevelGlobal = PlayerPrefsX.GetIntArray("cardsLevels");
            cardsCollectedGlobal = PlayerPrefsX.GetIntArray("cardsCollectables");
        }
    }

    #endregion

    #region Decks

    /// <summary>
    /// Caches the four decks, joins each into comma-separated text and sends all four together in
    /// one event.
    /// </summary>
    public static void SaveDecksArray(int[] _indices, int[] _indices1, int[] _indices2, int[] _indices3)
    {
        if (GameSparksPlayerData.playerID == null)return;
        
        cards = _indices;
        cards1 = _indices1;
        cards2 = _indices2;
        cards3 = _indices3;
        
        string[] ArrayColectedToString = Array.ConvertAll (_indices, x => x.ToString());
        resultCards = string.Join(",", ArrayColectedToString);
        
        string[] ArrayLevelToString = Array.ConvertAll(_indices1, x => x.ToString());
        resultCards1 = string.Join(",", ArrayLevelToString);
        
        string[] ArrayColectedToString2 = Array.ConvertAll(_indices2, x => x.ToString());
        resultCards2 = string.Join(",", ArrayColectedToString2);
        
        string[] ArrayLevelToString3 = Array.ConvertAll( _indices3, x => x.ToString());
        resultCards3 = string.Join(",", ArrayLevelToString3);

        new LogEventRequest()
            .SetEventKey("SAVE_PLAYER_DECKS")
            .SetEventAttribute("memberID", GameSparksPlayerData.playerID)
            .SetEventAttribute("cards", resultCards)
            .SetEventAttribute("cards1", resultCards1)
            .SetEventAttribute("cards2", resultCards2)
            .SetEventAttribute("cards3", resultCards3)
            .Send(SaveDecksResponse);
    }

    /// <summary>
    /// On error all four cached decks are written to their local PlayerPrefsX keys.
    /// </summary>
    private static void SaveDecksResponse(LogEventResponse response)
    {
        if (!response.HasErrors)
        {
            Debug.Log("Everything was saved correctly");
        }
        else
        {
            Debug.Log("Error saving cards... \n " + response.Errors.JSON.ToString());
            PlayerPrefsX.SetIntArray("cards", cards);
            PlayerPrefsX.SetIntArray("cards1", cards1);
            PlayerPrefsX.SetIntArray("cards2", cards2);
            PlayerPrefsX.SetIntArray("cards3", cards3);
        }
    }

    /// <summary>
    /// The result arrives later in GetSavedDecksResponse.
    /// </summary>
    public static void GetSavedDecks()
    {
        if (GameSparksPlayerData.playerID == null)return;
        new LogEventRequest()
            .SetEventKey("GET_PLAYER_DECKS")
            .SetEventAttribute("memberID", GameSparksPlayerData.playerID)
            .Send(GetSavedDecksResponse);
    }

    private static void GetSavedDecksResponse(LogEventResponse response)
    {
        if (!response.HasErrors)
        {
            GSData data = response.ScriptData;
            IDictionary<string, object> myResponseCardsList = GSJson.From(data.JSON) as IDictionary<string, object>;
            // Only the first record of decksInfo is read; an empty list changes nothing.
            List<object> myResponse = myResponseCardsList["decksInfo"] as List<object>;

            if (myResponse.Count > 0)
            {
                IDictionary<string, object> savedPlayerCards = myResponse[0] as IDictionary<string, object>;
                string[] savedArrayColectedString = savedPlayerCards["cards"].ToString().Split(',');
                string[] savedArrayLevelString = savedPlayerCards["cards1"].ToString().Split(',');
                string[] savedArray2 = savedPlayerCards["cards2"].ToString().Split(',');
                string[] savedArrayLevelString3 = savedPlayerCards["cards3"].ToString().Split(',');
                
                cards = Array.ConvertAll(savedArrayColectedString, int.Parse);
                cards1 = Array.ConvertAll(savedArrayLevelString, int.Parse);
                cards2 = Array.ConvertAll(savedArray2, int.Parse);
                cards3 = Array.ConvertAll(savedArrayLevelString3, int.Parse);
                
                // if he does not have cards yet
                if (cards == null)
                {
                    //if has data pref saved download it
                    if (ZPlayerPrefs.HasKey("cards"))
                    {
                        cards = PlayerPrefsX.GetIntArray("cards");
                        cards1 = PlayerPrefsX.GetIntArray("cards1");
                        cards2 = PlayerPrefsX.GetIntArray("cards2");
                        cards3 = PlayerPrefsX.GetIntArray("cards3");
                    }
                    else // I give him new cards
                    {
                        
                        cards = new int[]{8, 10, 5, 19, 17, 20, 21, 22};
                        cards1 = new int[]{8, 10, 5, 19, 17, 20, 21, 22};
                        cards2 = new int[]{8, 10, 5, 12, 17, 20, 21, 22};
                        cards3 = new int[]{8, 10, 5, 12, 4,  20, 21, 22};
                    }
                }

                // The parsed decks replace the card database's four index arrays before
                // RecalculateEverything runs, and then the menu is redrawn.
                ServiceLocator.cardDatabase.PlayerCardIndices = cards;
                ServiceLocator.cardDatabase.PlayerCardIndices1 = cards1;
                ServiceLocator.cardDatabase.PlayerCardIndices2 = cards2;
                ServiceLocator.cardDatabase.PlayerCardIndices3 = cards3;
                ServiceLocator.cardDatabase.RecalculateEverything();
                MainMenuV2.UpdateUI(false);
                Debug.Log("Decks brought from game sparks");
            }
        }
        else
        {
            // On error the caches are reloaded from local prefs, but the card database is not
            // updated on this path.
            Debug.Log("Error while getting cards... \n " + response.Errors.JSON.ToString());
            cards      = PlayerPrefsX.GetIntArray("cards");
            cards1     = PlayerPrefsX.GetIntArray("cards1");
            cards2     = PlayerPrefsX.GetIntArray("cards2");
            cards3     = PlayerPrefsX.GetIntArray("cards3");
        }
    }
    #endregion

    #region SelectedCharacter

    /// <summary>
    /// Caches the character before sending so the error handler can store it locally.
    /// </summary>
    public static void SaveSelectedCharacter(int currentCharacter)
    {
        if (GameSparksPlayerData.playerID == null)return;
        
        selectedCharacter = currentCharacter;
        resultSelectedCharacter = selectedCharacter.ToString();
        
        new LogEventRequest()
            .SetEventKey("SAVE_SELECTED_CHARACTER")
            .SetEventAttribute("memberID", GameSparksPlayerData.playerID)
            .SetEventAttribute("selectedCharacter", resultSelectedCharacter)
            .Send(SaveSelectedCharacterResponse);
    }

    /// <summary>
    /// On error the cached character goes to ZPlayerPrefs under the same key string
    /// PlayerPrefsSaveData uses for the selected character.
    /// </summary>
    private static void SaveSelectedCharacterResponse(LogEventResponse response)
    {
        if (!response.HasErrors)
        {
            Debug.Log("Everything was saved correctly");
        }
        else
        {
            Debug.Log("Error saving cards... \n " + response.Errors.JSON.ToString());
            ZPlayerPrefs.SetInt("currenCharacter", selectedCharacter);
        }
    }

    public static void GetSelectedCharacter()
    {
        if (GameSparksPlayerData.playerID == null)return;
        
        new LogEventRequest()
            .SetEventKey("GET_SELECTED_CHARACTER")
            .SetEventAttribute("memberID", GameSparksPlayerData.playerID)
            .Send(GetSelectedCharacterResponse);
    }

    private static void GetSelectedCharacterResponse(LogEventResponse response)
    {
        if (!response.HasErrors)
        {
            GSData data = response.ScriptData;
            IDictionary<string, object> myResponseCardsList = GSJson.From(data.JSON) as IDictionary<string, object>;
            List<object> myResponse = myResponseCardsList["selectedCharacterInfo"] as List<object>;

            if (myResponse.Count > 0)
            {
                IDictionary<string, object> savedPlayerCards = myResponse[0] as IDictionary<string, object>;
                // The stored value is text and must parse as an int; it then becomes the active
                // character in the card database before the menu is redrawn.
                selectedCharacter = int.Parse(savedPlayerCards["selectedCharacter"].ToString());
                
                ServiceLocator.cardDatabase.ChangeCharacter(selectedCharacter);
                MainMenuV2.UpdateUI(false);
                Debug.Log("Decks brought from game sparks");
            }
        }
        else
        {
            Debug.Log("Error while getting cards... \n " + response.Errors.JSON.ToString());
            // On error the cache is read back from ZPlayerPrefs.
            selectedCharacter = ZPlayerPrefs.GetInt("currenCharacter");
        }
    }

    #endregion
    
    /// <summary>
    /// Returns the cached array itself, so a caller that changes its elements also changes the
    /// cache.
    /// </summary>
    public static int[] GetCardsLevel()
    {
        return cardsLevelGlobal;
    }

    public static int[] GetCardsCollected()
    {
        return cardsCollectedGlobal;
    }

    /// <summary>
    /// Fills a null deck with the default eight indices on first access; the numbered getters do
    /// the same with their own defaults.
    /// </summary>
    public static int[] GetCards()
    {
        if (cards == null)
        {
            cards = new int[] {8, 10, 5, 19, 17, 20, 21, 22};
        }
        return cards;
    }
    
    public static int[] GetCards1()
    {
        if (cards1 == null)
        {
            cards1 = new int[] {8, 10, 5, 19, 17, 20, 21, 22};
        }
        return cards1;
    }

    public static int[] GetCards2()
    {
        if (cards2 == null)
        {
            cards2 = new int[] {8, 10, 5, 12, 17, 20, 21, 22};
        }
        return cards2;
    }
    
    public static int[] GetCards3()
    {
        if (cards3 == null)
        {
            cards3 = new int[] {8, 10, 5, 12, 4, 20, 21, 22 };
        }
        return cards3;
    }

    public static int ReturnSelectedCharacter()
    {
        return selectedCharacter;
    }

    /// <summary>
    /// Text buffers for outgoing event attributes; each one is overwritten just before its request
    /// is built.
    /// </summary>
    static string resultCardsLevel = "x";
    static string resultCardsCollected = "x";

    static string resultCards = "x";
    static string resultCards1 = "x";
    static string resultCards2 = "x";
    static string resultCards3 = "x";

    static string resultSelectedCharacter = "x";
}
