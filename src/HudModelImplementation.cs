using System.Collections.Generic;

/// <summary>
/// HUD state behind IHudModel; the spell buttons are built once in the constructor from the
/// player's spell cards.
/// </summary>
public class HudModelImplementation : IHudModel 
{
    public string spellUsed;
    public HudOutput hud;
    
    private CardDatabase cardDb;
    private int _remoteCharacterIndex;
    private EnemyAIElements[] enemyAIObjects;
    
    [UnityEngine.HideInInspector]
    public float playerMaxHealthPoints = 10;
    [UnityEngine.HideInInspector]
    public float enemyMaxHealthPoints = 10;
    /// <summary>
    /// 300 seconds is a five-minute match by default.
    /// </summary>
    public float timeLeftInSeconds = 300;
    public float playerHealthPoints;
    public float enemyHealthPoints;
    
    List<AiHudData> agentsToUpdate = new List<AiHudData>();
    private SpellsElements[] spellsUI;
    private int playerAmmoLeft;

	public HudModelImplementation(HudOutput _newHud)
    {
        hud = _newHud;
        Initialize();
    }

    public void PlayerUseSpell(int _spell)
    {
        // A blocked cast plays the denial sound at the player's body and starts no cooldown.
        if(ServiceLocator.simulation.GetLocalPlayer().stats.areSpellsBlocked)
        {
            ServiceLocator.audioManager.PlaySound("SpellDenied", ServiceLocator.simulation.GetLocalPlayer().playerBody.transform);
            return;
        }

        // A stunned player's cast is ignored with no sound.
        if (ServiceLocator.simulation.GetLocalPlayer().stats.isStunt) return;
		// The pressed spell's cooldown starts before the cast; the other spells are then put into
		// cooldown.
		hud.CoolDown (_spell);
		ServiceLocator.spellService.CastSpell (playerSpells [_spell].spellType);
		hud.SetAllSpellsInCoolDown (_spell);
	}
    void Initialize()
    {
        cardDb = ServiceLocator.cardDatabase;

        // spellsUI has the same length and order as the spell cards in playerAIs.
        int[] unitSpells = playerCardsSpells();
        spellsUI = new SpellsElements[unitSpells.Length];
        for(int i = 0; i < spellsUI.Length; i++)
        {
            SpellCardData data = ServiceLocator.cardDatabase[unitSpells[i]] as SpellCardData;
            // The cooldown comes from the card's current level, e.g. currentLevel 2 reads
            // stepsOfCoolDown[2].
            spellsUI[i] = new SpellsElements(
                data.stepsOfCoolDown[data.currentLevel],
                unitSpells[i],
                data.spellType,
                data.cardPicture);
        }
    }

    public int remoteCharacterIndex
    {
        get
        {
            return _remoteCharacterIndex;
        }
        set
        {
            _remoteCharacterIndex = value;
            // Values of zero or less become 1: setting 0 or -3 stores 1, setting 2 stores 2.
            if (remoteCharacterIndex <= 0)
                remoteCharacterIndex = 1;
        }
    }

    /// <summary>
    /// Keeps only the spell cards and returns their ids in deck order; with no spell cards it
    /// returns an empty array.
    /// </summary>
    private int[] playerCardsSpells()
    {
        List<int> playerUnitSpellIDs = new List<int>();
        for (int i = 0; i < playerAIs.Length; i++)
        {
            if (playerAIs[i].type == CardType.Spell)
                playerUnitSpellIDs.Add(playerAIs[i].id);
        }
        return playerUnitSpellIDs.ToArray();
    }

    /// <summary>
    /// Get/set the array of enemies
    /// </summary>
	public EnemyAIElements[] enemyAIs
    {
        get{
            return enemyAIObjects;
        }
        set{
            enemyAIObjects = value;
        }
    }
	public bool redraw {
		get;
		set;
	}
    /// <summary>
    /// Get/set the player's health points
    /// </summary>
    public float playerHp
    {
        get
        {
            return playerHealthPoints;
        }
        set
        {
            playerHealthPoints = value;
        }
    }
    /// <summary>
    /// Get/set the player's max health points
    /// </summary>
    public float playerMaxHealth
    {
        get
        {
            return playerMaxHealthPoints;
        }
        set
        {
            playerMaxHealthPoints = value;
        }
    }
    /// <summary>
    /// Get/set the enemy's health points
    /// </summary>
    public float enemyHp
    {
        get
        {
            return enemyHealthPoints;
        }
        set
        {
            enemyHealthPoints = value;
        }
    }
    /// <summary>
    /// Get/set the enemy's max health points
    /// </summary>
    public float enemyMaxHealth
    {
        get
        {
            return enemyMaxHealthPoints;
        }
        set
        {
            enemyMaxHealthPoints = value;
        }
    }
    /// <summary>
    /// Get/set the time left of the game in seconds
    /// </summary>
    public float timeLeft
    {
        get
        {
            return timeLeftInSeconds;
        }
        set
        {
            timeLeftInSeconds = value;
        }
    }
    /// <summary>
    /// Get the list of the AI's the player has with all their infomration
    /// </summary>
    public CardData[] playerAIs
    {
        get
        {
            // Fetched from the card database on every read, not cached.
            return cardDb.PlayerCards();
        }
    }
    /// <summary>
    /// Get/set the list of the player's spells, with the cooldown time, the id used and the type of spell
    /// </summary>
    public SpellsElements[] playerSpells
    {
        get
        {
            return spellsUI;
        }
        set
        {
            spellsUI = value;
        }
    }
    /// <summary>
    /// Get/set the ammo the player has
    /// </summary>
    public int playerAmmo
    {
        get
        {
            return playerAmmoLeft;
        }
        set
        {
            playerAmmoLeft = value;
        }
    }

    /// <summary>
    /// Get/set the list of Ai's that need to be updated in the UI (ex.: head)
    /// </summary>
    public List<AiHudData> AgentsToBeUpdated
    {
        get{
            return agentsToUpdate;
        }
        set{
            agentsToUpdate = value;
        }
    }
    void OnValidate(){
        redraw = true;
    }

    #region Data things
    public void SaveData(CardData[] _dataToSave)
    {
        
    }

    public void LoadData(CardData[] _dataToLoad)
    {
        
    }
    #endregion
}
