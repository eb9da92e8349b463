using System.Collections.Generic;

/// <summary>
/// The contract the HUD buttons use, reached through ServiceLocator.hudModel, so callers need not
/// know the implementation.
/// </summary>
public interface IHudModel {

    /// <summary>
    /// _spell is an index into playerSpells, not a card id.
    /// </summary>
    void PlayerUseSpell(int _spell);
   
    // The model will store what object the remote player is currently using
	int remoteCharacterIndex { get;
                               set;
                             }
    bool redraw { get; set;}
    // The concrete implementation is another class, which we don't strictly
    // need to know about.  We could still cast to it if we really did need to
    // resolve the implementation we have.
    float playerHp { get; set; }
    float playerMaxHealth { get; set; }
    float enemyHp { get; set; }
    float enemyMaxHealth { get; set; }
    float timeLeft { get; set; }
   
    EnemyAIElements[] enemyAIs { get; set; }
    CardData[] playerAIs { get; }
    /// <summary>
    /// The order matches the sibling order of the HUD spell buttons.
    /// </summary>
    SpellsElements[] playerSpells { get; set; }
    int playerAmmo { get; set; }
    List<AiHudData> AgentsToBeUpdated { get; set; }

    #region Data things implementations
    void SaveData(CardData[] _dataToSave);

    void LoadData(CardData[] _dataToLoad);
    #endregion
}


[System.Serializable]
public class PlayerAIElements
{
    public int skillLevel = -1;
    public int pictureID = -1;
    public bool alive;
    public string name;
    public CardType skillType;
    public UnityEngine.UI.Image skillImage;
    public bool activeInGame;
}

[System.Serializable]
public class EnemyAIElements
{
	public bool alive;
	public bool activeInGame;
	public int pictureID = -1;
	
	public EnemyAIElements(bool _alive, bool _activeInGame, int _pictureID)
	{
		alive = _alive;
		activeInGame = _activeInGame;
		pictureID = _pictureID;
	}
}

/// <summary>
/// inCoolDown starts false; coolDownTime holds the cooldown steps for the card's level.
/// </summary>
[System.Serializable]
public class SpellsElements
{
    public bool inCoolDown;
    public int coolDownTime;
	public int spellId;
	public SpellType spellType;
    public UnityEngine.Sprite cardPicture;

    public SpellsElements(int _coolDownTime, int _spellId, SpellType _spellType, UnityEngine.Sprite _cardPicture)
    {
        coolDownTime = _coolDownTime;
        spellId = _spellId;
        spellType = _spellType;
        cardPicture = _cardPicture;
    }
}
