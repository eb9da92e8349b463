/*
 * Base card asset for units and spells, holding identity, art, audio, unlock level and levelling
 * data. It asks the card database, by id and currentLevel, how many cards and how much gold the
 * next level costs. The unlocked, new and upgrade checks all read unlockLevel, collectables and
 * currentLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using GameSparksStruct;
using System;

[Serializable]
public class CardData : ScriptableObject
{
    [Header("Identity")]
    public string name;

    [Header("CardRarity")]
    public CardRarity rarity;

    [ReadOnly]
    public int id;

    [FormerlySerializedAs("picture")]
    public Sprite cardPicture;

    [Header("Master Audio Prefab")]
    public GameObject masterAudioPrefab;

    [TextArea(10, 10)]
    public string description;

    [Header("Level to Unlock this card")]
    public int unlockLevel;

    [Header("Levelling")]
    public int collectables;

    [Range(1, 100)]
    public int currentLevel;

    [Range(1, 100)]
    public int MaxLevel;


    [Range(1f, 2)]
    public float levelMultiplier;

    bool isNew;

    public bool GetCardNewStatus
    {
        get { return isNew; }
        set { isNew = value; }
    }

    [ReadOnly]
    [SerializeField]
    private int collectablesToNextLevel;

    public int NextLevelCards
    {
        get
        {
            return ServiceLocator.cardDatabase.GetNextLevelCollectables(id, currentLevel);
        }
    }
    [ReadOnly]
    public float progress;

    float expBase = 100;

    public bool isCardUpgradeable()
    {

        {
            // The card is upgradeable once collectables reach the database's requirement; equal
            // counts as enough.
            if (collectables >= NextLevelCards)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public bool IsCardUnlocked()
    {

        // Example: a card with unlockLevel 3, no collectables and level 1 is locked; the same card
        // at level 2 is unlocked.
        if (unlockLevel == 0 || collectables > 0 || currentLevel >= 2)
        {
            return true;
        }
        return false;
    }

    public bool IsUnlockedButNew()
    {
        // Ignores currentLevel, so a level 2 card with unlockLevel above 0 and no collectables
        // reports both unlocked and new.
        if (unlockLevel > 0 && collectables == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public int NextLevelCoins
    {
        get
        {
            return ServiceLocator.cardDatabase.GetNextLevelGold(id, currentLevel);
        }
    }

    public float progressToNextLvl
    {
        get
        {
            // Also stores the ratio in progress, e.g. 30 of 60 gives 0.5; a requirement of 0 gives
            // float infinity, or NaN when collectables is 0 too.
            return progress = (float)collectables / (float)NextLevelCards;
        }
    }

    /// <summary>
    /// Spell unless a subclass overrides it.
    /// </summary>
    public virtual CardType type
    {
        get
        {
            return CardType.Spell;
        }
    }

}
