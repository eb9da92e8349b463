/*
 * Serves as the IHudMainMenu model for HudMainMenuOutputV2. Unlike the first version, it computes
 * the level from ether read from the save system while loading, saves it there once and then
 * returns the stored value. Medals also come from the save system, redraw is kept in a private
 * field, and editor validation only raises redraw. Any level above 1 marks the tutorial as
 * finished. Swaps follow the same check-then-exchange path against the card database.
 */
using UnityEngine;

public class HudMainMenuInspectorV2 : MonoBehaviour, IHudMainMenu
{
    [Header("HudMainMenuOutput reference")]
    public HudMainMenuOutputV2 hudOutput;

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
    private bool trueRedraw;

    private CardDatabase cardDb;

    public const string playerNameKey = "playerName";
    public const string playerLevelKey = "playerLevel";


    void Start()
    {
        LoadPlayerValues();
        cardDb = ServiceLocator.cardDatabase;
        hudOutput.UpdateCharacterSelection();
        _playerLevel = CalculatePlayerLevel();
    }

    public void ShowAIInformation(int index, bool inDeck)
    {
        hudOutput.UpdateInfoPanelForAis(index, inDeck);
    }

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

    public void ReduceCoins(int _amount)
    {
        ServiceLocator.SaveSystem.SaveCoinsGained(-_amount);
        _playerCoins = ServiceLocator.SaveSystem.GetCoins();
        this.redraw = true;
    }

    /// <summary>
    /// Backed by trueRedraw, so it behaves like a plain settable flag.
    /// </summary>
    public bool redraw {
        get{
            return trueRedraw;
        }
        set{
            trueRedraw = value;
        } 
    }

    public string playerName
    {
        get { return _playerName; }
    }
    /// <summary>
    /// Returns the value computed during loading, with no recomputation or save on read.
    /// </summary>
    public int playerLevel
    {
        get { return _playerLevel; }
    }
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
    /// Each read refreshes medals from the save system, overwriting any inspector value.
    /// </summary>
    public int playerMedals
    {
        get
        {
            _playerMedals = ServiceLocator.SaveSystem.GetMedals();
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
        get {
            return cardDb.GetCurrentCharacter;
        }
        set {
            cardDb.ChangeCharacter(value);
            hudOutput.UpdateCharacterSelection();
            
            cardDb.SaveChanges();
            this.redraw = true;
        }
    }

    #region Unity CallBacks

    void OnValidate()
    {
        redraw = true;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// It reads ether through the playerEther getter, then counts the thresholds met starting from
    /// level 1. With etherPerLevel {100, 250} and ether 250, the level becomes 3 and the tutorial
    /// is marked finished; with ether 50 the level stays 1 and the tutorial is left alone.
    /// </summary>
    int CalculatePlayerLevel()
    {
        _playerLevel = 1;
        _playerEther = playerEther;
        for (int i = 0; i < hudOutput.playerLevelingScriptableObject.etherPerLevel.Length; i++)
        {
            if (_playerEther >= hudOutput.playerLevelingScriptableObject.etherPerLevel[i])
                _playerLevel += 1;
            else
                break;
        }

        if (_playerLevel > 1)
        {
            ServiceLocator.tutorialManager.SetTutorialAsFinished();
        }

        return _playerLevel;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Only delegates to LoadPlayerName, which also computes and stores the level.
    /// </summary>
    public void LoadPlayerValues()
    {
        LoadPlayerName();
    }

    /// <summary>
    /// The level is computed and saved before the name is read, so loading the name also persists
    /// the current level.
    /// </summary>
    public void LoadPlayerName()
    {
        _playerLevel = CalculatePlayerLevel();
        ServiceLocator.SaveSystem.SetPlayerLevel(_playerLevel);
        _playerName = ServiceLocator.SaveSystem.GetPlayerName();

        
    }
   
    #endregion

}
