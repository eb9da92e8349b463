/*
 * Serves as the IHudMainMenu model for HudMainMenuOutput, mixing inspector fields with values from
 * the save system and the card database. Start loads the stored level and name, takes the card
 * database, refreshes the character selection and writes level and name back. Swaps are checked
 * against the database's card limits before anything is exchanged, and changes of cards, coins or
 * character set redraw. The level is recomputed from ether and saved on every read of playerLevel.
 */
using UnityEngine;

public class HudMainMenuInspector : MonoBehaviour,IHudMainMenu
{
    [Header("HudMainMenuOutput reference")]
    public HudMainMenuOutput hudOutput;

    [Header("Player Controller")]
    public string _playerName;
    public int _playerLevel;
    public int _playerCoins;
    public int _playerEther;
    [Range(0, 99)]
    public int _playerMedals;

    [Header("Rewards")]
    [Range(0, 10)]
    public int _dailyRewardsRedeemed;
    [Range(0, 10)]
    public int _hourlyRewardsRedeemed;
    
    [Header("Character Selection")]
    private CardDatabase cardDb;

    public const string playerNameKey = "playerName";
    public const string playerLevelKey = "playerLevel";

    void Start()
    {
        LoadPlayerValues();
        // cardDb stays null until this line, so SwapAIInformation and the card and character
        // properties rely on Start having run.
        cardDb = ServiceLocator.cardDatabase;
        hudOutput.UpdateCharacterSelection();
        SavePlayerValues();
    }

    public void ShowAIInformation(int index, bool inDeck)
    {
        hudOutput.UpdateInfoPanelForAis(index, inDeck);
    }

    /// <summary>
    /// When the database accepts the swap under its limits, it swaps, shows the new card's panel as
    /// outside the deck, leaves select mode and sets redraw; otherwise it shows the hero limit
    /// error without swapping.
    /// </summary>
    public void SwapAIInformation(int deckIndex, int newCardIndex)
    {
        if (cardDb.CheckCardLimitsWithSwap(deckIndex, newCardIndex))
        {
            cardDb.SwapCardsByIndex(deckIndex, newCardIndex, true);
            hudOutput.UpdateInfoPanelForAis(newCardIndex, false);
            hudOutput.DisableSelectedMode();
            this.redraw = true;
        }
        else
            hudOutput.EnableErrorLimitHero();
    }

    /// <summary>
    /// Subtracts by saving a negative gain, then rereads the total from the save system;
    /// ReduceCoins(50) saves -50.
    /// </summary>
    public void ReduceCoins(int _amount)
    {
        ServiceLocator.SaveSystem.SaveCoinsGained(-_amount);
        _playerCoins = ServiceLocator.SaveSystem.GetCoins();
        this.redraw = true;
    }

    public bool redraw { get; set; }

    public string playerName {
        get { return _playerName; }
    }
    /// <summary>
    /// Every read recomputes the level and stores it in the save system. The calculation uses the
    /// cached _playerEther, which changes only when playerEther is read or the field is edited.
    /// </summary>
    public int playerLevel {
        get 
        {
            int levelCalculated = CalculatePlayerLevel();
            ServiceLocator.SaveSystem.SetPlayerLevel(levelCalculated);
            return levelCalculated;
        }
    }
    /// <summary>
    /// The getter refreshes from the save system, while the setter only changes the local field and
    /// saves nothing.
    /// </summary>
    public int playerCoins
    {
        get
        {
            _playerCoins = ServiceLocator.SaveSystem.GetCoins();
            return _playerCoins;
        }
        set
        {
            _playerCoins = value;
        }   
    }
    public int playerEther
    {
        get
        {
            _playerEther = ServiceLocator.SaveSystem.GetEtherBlocks();
            return _playerEther;
        }
    }
    /// <summary>
    /// Medals come only from the inspector field here, not from the save system.
    /// </summary>
    public int playerMedals
    {
        get
        {
            return _playerMedals;
        }
    }
    public int dailyRewardsRedeemed
    {
        get
        {
            return _dailyRewardsRedeemed;
        }
    }
    public int hourlyRewardsRedeemed
    {
        get
        {
            return _hourlyRewardsRedeemed;
        }
    }

    public CardData[] selectedAIs
    {
        get
        {
            return cardDb.PlayerCards();
        }
    }

    public CardData[] availableAIs
    {
        get
        {
            return cardDb.AvailableCards();
        }
    }

    public int selectedCharacter
    {
        get
        {
            return cardDb.GetCurrentCharacter;
        }
        // Changes the character, refreshes the selection view, persists the database and then
        // raises redraw, in that order.
        set
        {
            cardDb.ChangeCharacter(value);
            hudOutput.UpdateCharacterSelection();
            
            cardDb.SaveChanges();
            this.redraw = true;
        }
    }

    #region Unity CallBacks

    /// <summary>
    /// Runs when the component is validated in the editor and pushes the current level and name to
    /// the save system.
    /// </summary>
    void OnValidate()
    {
        SavePlayerValues();
        redraw = true;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Starts at level 1 and adds one per threshold met, stopping at the first unmet one. With
    /// etherPerLevel {100, 250, 500} and ether 300, the level becomes 3, and the highest possible
    /// level is Length + 1.
    /// </summary>
    int CalculatePlayerLevel()
    {
        _playerLevel = 1;
        for (int i = 0; i < hudOutput.playerLevelingScriptableObject.etherPerLevel.Length; i++)
        {
            if (_playerEther >= hudOutput.playerLevelingScriptableObject.etherPerLevel[i])
                _playerLevel += 1;
            else
                return _playerLevel;
        }
        return _playerLevel;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Reads the stored level and name into the fields, overwriting inspector values.
    /// </summary>
    public void LoadPlayerValues()
    {
        _playerLevel = ServiceLocator.SaveSystem.GetPlayerLevel();
        LoadPlayerName();
    }

    public void LoadPlayerName()
    {
        _playerName = ServiceLocator.SaveSystem.GetPlayerName();
    }

    public void SavePlayerValues()
    {
        ServiceLocator.SaveSystem.SetPlayerLevel(_playerLevel);
        ServiceLocator.SaveSystem.SetPlayerName(_playerName);
    }

    #endregion
  
}
