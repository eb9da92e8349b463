using System;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;


/// <summary>
/// Class responsible for outputs of the Hud Main Menu. It handles what is shown on the screen.
/// </summary>
public class HudMainMenuOutput : HudMainMenuComponent
{
  private IHudMainMenu model;

  //Exposed references ===============
  [Header("Images, colors references")]
  public GameObject[]            screens;// Screens to be switched
  private AILevelCalculator      levelCalculator;
  
  [Header("Images, colors references")]
  public Sprite spellRareIcon;//Sprite of Spell's rare icon
  public Sprite unitRareIcon;//Sprite of Unit's rare icon
  public Color32 spellOutlineColor = new Color32(112, 19, 183, 255);//Spell's outline's color
  public Color32 unitOutlineColor = new Color32(248, 202, 0, 255);//Unit's outline's color

  [Header("Shop stuff")]
  public Color32 unitOutlineColorShop = new Color32(3, 133, 98, 255);//Unit's outline's for SHOP color
  public Color32 inventorySelectedColor;//Inventory's button selected color
  public int maxCardsForPurchase = 5;//Max number of cards for one shop's card

  [Header("Islands stuff")]
  public Image islandMain;
  public Sprite[] islands;
  public RectTransform islandProgressBar;
  public int currentIslandLevel;
  [Header("Horizontal Pages stuff")]
  public HorizontalScrollSnap horizontalManager;
  public RectTransform paginationBG;
  public float paginationBgAnimationTime = 0.4f;
  private Vector2 paginationBgPositionDown;
  private Vector2 paginationBgPositionUp;
  private bool paginationIsUp;

  [Header("Player information elements")]
  public PlayerLeveling playerLevelingScriptableObject;
  public TextMeshProUGUI       dailyReward;//Text of Daily Reward
  public TextMeshProUGUI       hourlyReward;//Text of Hourly Reward
  public TextMeshProUGUI       coins;//Text with current number of player's coins
  public TextMeshProUGUI       ether;//Text with current number of player's ether
  public TextMeshProUGUI       medals;//Text with current number of player's medals
  public TextMeshProUGUI       playerName;//Text of player's name
  public TextMeshProUGUI       playerLevel;//Text of player's level
  public Image   avatarImage;//Player's avatar to be shown on screen

  [Header("Character Stats")]
  public Color32 selectedColor;//Selected character's name color
  public Color32 selectedColorBackground;//Selected character's BG color
  public Color32 unselectedColor;//Charaecters' main color
  public Color32 unselectedColorextra;//Charaecters' alpha color
  public Color32 unselectedColorBackground;//Charaecters' BG color
  public Sprite unselectedTexture;
  public Sprite selectedTexture;
  public CharacterSelectCardReferences[] characters;//Character's references

  [Header("Images of MainBar / Inventory")]
  public MainBeltAisReferences[] deckAis;//References of AIs to be shown in main belt
  public Image titleBarBG;//Main belt's title color
  public TextMeshProUGUI deckCharacterNameText;//Character's name in main belt

  [Header("Available AIs stuff")]
  public AvailableUICardReferences[] availableAis;//References of available AIs to be shown in a grid
	public float AvailableAis_size = 4.5f;

  public GameObject availableAIs_group;
  public GameObject availableAIs_CardPrefab;

  [Header("Information Panel for Selected elements")]
  public GameObject infoPanel;//Information panel which shows up when player clicks on a card in character selection and inventory pages
  public Image      infoPanelIcon;//Informatiom panel's card's icon to be shown 
  public TextMeshProUGUI infoPanelTitle;//Text of the title (Name of the card)
  public TextMeshProUGUI infoPanelType; //Text of the card's type
  public TextMeshProUGUI infoPanelDescription;//Text of the card's description
  public UpgradeButton upgradeBTN;
  public TextMeshProUGUI     coinCostText;//Text of the card's upgrade cost
  public Image      panelProgressBar;//Card's progress bar
  public TextMeshProUGUI     panelProgressBarText;//Text to show progress bar's progress
  public TextMeshProUGUI     infoPanelLeftText;//Card's stats names to be shown on left side
  public TextMeshProUGUI     infoPanelRightText;//Card's stats names to be shown on right side
  public TextMeshProUGUI     infoPanelLeftValues;//Card's stats values to be shown on left side
  public TextMeshProUGUI     infoPanelRightValues;//Card's stats values to be shown on right side
  public Image      rarityIconPopUp;//Information panel's card's rarity icon to be shown 
  public TextMeshProUGUI     rarityTextPopUp;//Information panel's cards' rarity text to be shown 

  [Header("Information Panel for AI elements")]
  public TextMeshProUGUI     aiCoinsText;//Text with the current player coins
  public TextMeshProUGUI     aiMedalsText;//Text with the current player medals
  public Image      aiInfoPanelIcon;//Information panel's card's icon to be shown 
  public TextMeshProUGUI     aiInfoPanelName;//Text of the title (Name of the card)
  public TextMeshProUGUI     aiInfoPanelType;//Text of the card's type
  public TextMeshProUGUI     aiInfoPanelDescription;//Text of the card's description
  public UpgradeButton aiUpgradeBTN;
  public HudInventoryUseButton     aiUseBTN;//Informatiom panel's button to use AI card script
  public TextMeshProUGUI     aiCoinCostText;//Text of the card's upgrade cost
  public Image      aiPanelProgressBar;//Card's progress bar
  public TextMeshProUGUI     aiPanelProgressBarText;//Text to show progress bar's progress
  public TextMeshProUGUI     aiLeftSideText;//Text to show the name of the left side stats
  public TextMeshProUGUI     aiRightSideText;//Text to show the name of the right side stats
  public TextMeshProUGUI     aiLeftSideStats;//Text to show the values of the left side stats
  public TextMeshProUGUI     aiRightSideStats;//Text to show the values of the right side stats
  public Image      rareIcon;//Image to show the rarity icon
  public TextMeshProUGUI     rareText;//Text to show the rarity text

  [Header("Select Mode elements")]
  public bool               inSelectMode;//Condition to handle the select mode screen
  public GameObject          selectModeTitle;//Card's icon to be shown on Select Mode
  public Image      selectModeIcon;//Card's icon to be shown on Select Mode
  public TextMeshProUGUI     selectModeName;//Card's name to be shown on Selected Mode
  public GameObject          errorLimit;//Error text to be shown when limit is over

  [Header("Character Selection elements")]
  public float bounceAnimationTime;//Time that it is going to be taken to do the animation
  private int lastSelectedCharacter;//Last character selected in character section
  
  [Space(20)] public int swapIndex; //Used for swap functionality

  public UnitShopCardReferences[]    shopCards;//Cards from Shop
  public TextMeshProUGUI   coinsShop;//Player Coins to be shown on Shop
  public TextMeshProUGUI   medalsShop;//Player Medals to be shown on Shop
  public TextMeshProUGUI   cardTimer;//Timer text to show the timer
  public int[]     cardPurchased;//Array with number of purchased cards
  private CardDatabase cardDB;
  private PlayerAllCardsData cardsFromPlayerPrefs;
  [Range(0, 24)] public int hoursToChangeShop;
  [Range(0,60)] public int minutesToChangeShop;
  private TimeSpan ShopInterval { get { return new TimeSpan(hoursToChangeShop, minutesToChangeShop, 0); } }
  private DateTime oldDate;
  private DateTime currentDate;
  private TimeSpan difference;

  //============================================ Flow Methods ================================================================================================
  #region FlowMethods
  /// <summary>
  /// Class method on loading.
  /// </summary>
  private void Start()
  {
    // Loaded before anything else because InitializeAvailableAIs reads its cardsCollected and
    // cardsLevel arrays, indexed by card id, to decide which lock overlays to hide.
    cardsFromPlayerPrefs = ServiceLocator.SaveSystem.GetSavedPlayerCardData();
    paginationBgPositionDown = paginationBG.anchoredPosition;
    // The raised position is 20 units above the layout position; both ends are captured once here,
    // so moving the pagination background in the editor shifts both.
    paginationBgPositionUp = new Vector2(paginationBG.anchoredPosition.x,paginationBG.anchoredPosition.y+20f);

    cardDB = ServiceLocator.cardDatabase;
    levelCalculator = new AILevelCalculator();
    // Seeds the last selection so the first UpdateCharacterSelection call bounces out the hero
    // that was already selected, not an arbitrary one.
    lastSelectedCharacter = model.selectedCharacter;
    cardDB.SaveChanges();
    // Must run before any Update pass, since UpdateAvailableAis and UpdateInfoPanelForAis index
    // availableAis, which this call creates with one entry per model.availableAIs entry.
    InitializeAvailableAIs();
    UpdateCharacterCardsStats();
    // Fills cardPurchased and each shop button's cardIndex; UpdateAvailableCards below and
    // UpdateShopCard in Update both read these, so this call has to come first.
    GenerateCardsForShop();
    // Forces one full redraw on the first frame so currencies, rewards, belt, grid and shop text
    // are set before any model change asks for it.
    model.redraw = true;
    UpdateAvailableCards();
    // Opens the inventory panel on the first available card, which assumes model.availableAIs is
    // not empty.
    UpdateInfoPanelForAis(0, false);
    PaginationBGManager();
  }

  /// <summary>
  /// Class method on each frame.
  /// </summary>
  private void Update()
  {
    // Runs every frame, so the saved shop time is read and parsed on every frame, and the shop can
    // regenerate in any frame once the interval has passed.
    UpdateRemainingTimeForCards();

    // Everything below is redrawn only when the model raises this flag, and the flag is cleared
    // afterwards, so changes that do not set it stay off screen until the next one that does.
    if (model.redraw)
    {
      UpdateCurrency();
      UpdatePlayerInfo();
      UpdateRewards();
      UpdateSpellsBar();
      UpdateAvailableAis();
      UpdateShopCard();
      model.redraw = false;
    }
  }
  #endregion
  
  //============================================ Character Selection Methods ================================================================================================
  #region CharacterSelectionDrivers
  /// <summary>
  /// Gets and updates character's informations from the datbase.
  /// </summary>
  public void UpdateCharacterCardsStats()
  {
    // Hero slot i is filled from heroesDeck[i], so heroesDeck must have at least as many entries
    // as there are character slots.
    for (int i = 0; i < characters.Length; i++)
    {
      characters[i].heroeName.text = cardDB.heroesDeck[i].name;
      characters[i].avatarImage.sprite = cardDB.heroesDeck[i].avatarImage;

      // The four values go one per line in the order hp, ammo, armour, strength, matching the
      // label column in the character card.
      characters[i].statsValue.text = string.Format("{0}\n{1}\n{2}\n{3}",
		    cardDB.heroesDeck[i].heroStats.maxHp,
		    cardDB.heroesDeck[i].heroStats.maxAmmo,
		    cardDB.heroesDeck[i].heroStats.armour,
		    cardDB.heroesDeck[i].heroStats.baseStr);
      characters[i].spellsLimitValue.text = cardDB.heroesDeck[i].numberOfSpells.ToString();
      characters[i].unitssLimitValue.text = cardDB.heroesDeck[i].numberOfAi.ToString();
    }
  }

  /// <summary>
  /// Upgrade a card if player has the requeriments.
  /// </summary>
  /// <param name="_index">Index of Card</param>
  /// <param name="_card">Card to be upgraded</param>
  /// <param name="_inDeck">If the card is from main belt</param>
  public void UpgradeCard(int _index, CardData _card, bool _inDeck)
  {
    if(_card != null)
    {
      // All three conditions must hold: enough collected cards, below max level, and enough coins.
      // If any one fails, nothing changes and nothing is saved.
      if (_card.collectables >= _card.NextLevelCards && _card.currentLevel < _card.MaxLevel && model.playerCoins >= _card.NextLevelCoins)
      {
        // Only the cards needed for this level are spent, so extra collectables carry over toward
        // the next level.
        _card.collectables -= _card.NextLevelCards;
        // NextLevelCoins is read before currentLevel is incremented, so the price paid is the one
        // for the level being reached.
        model.ReduceCoins(_card.NextLevelCoins);
        _card.currentLevel++;

        // The main-belt panel is always refreshed; the inventory panel below is refreshed too only
        // when the card came from the available list.
        UpdateInfoPanel(_index, _inDeck);
        UpdateSpellsBar();
        if (!_inDeck)//When is available spell (UNIT)
        {
          UpdateInfoPanelForAis(_index, false);
        }

        // The upgrade is written to the save system immediately, after the in-memory card has
        // changed.
        ServiceLocator.SaveSystem.SavePlayerCardData(_card.id, _card.collectables, _card.currentLevel);
      }
    }   
    
  }

  /// <summary>
  /// Defines a character as selected based on their index in their array.
  /// </summary>
  /// <param name="_characterIndex">Character's index in array</param>
  private void SetCharacterAsSelected(int _characterIndex)
  {
    // Only indexes above the array length are rejected here; an index equal to the length gets
    // past the check, and then no slot matches it, so every button ends up enabled.
    if (_characterIndex > characters.Length)
      return;

    for (int i = 0; i < characters.Length; i++)
    {
      if (i == _characterIndex)
      {
        characters[i].avatarBG.color = selectedColorBackground;
        // The selected hero's button is disabled so that selecting it again does not start a
        // second bounce for a hero that is already chosen.
        characters[i].button.enabled = false;
      }
      else
      {
        characters[i].avatarBG.color = unselectedColorBackground;
        characters[i].button.enabled = true;
      }
    }
  }
  #endregion

  //============================================ Shop Methods ================================================================================================
  #region ShopDrivers 
  /// <summary>
  /// Updates the time that is remaining for next shop cards
  /// </summary>
  private void UpdateRemainingTimeForCards()
  {
    RefreshDifferenceInTime();

    // The whole elapsed TimeSpan is compared against the interval, so whole days count. For
    // example, with a 4h 30min interval and 1h 10min elapsed, the timer shows 3h 20min.
    TimeSpan remaining = ShopInterval - difference;
    if (remaining < TimeSpan.Zero) remaining = TimeSpan.Zero;
    int hours = (int)remaining.TotalHours;
    // The minute part stays between 0 and 59 because the remaining time is never negative.
    int minutes = remaining.Minutes;

    cardTimer.text = string.Format("Next cards in {0}h {1}min", hours, minutes);

    // The shop refreshes once the total elapsed time reaches the interval.
    if (difference >= ShopInterval)
      GenerateCardsForShop();
    
  }
  #endregion

  /// <summary>
  /// Refresh the difference in time between the current time and the saved time.
  /// </summary>
  private void RefreshDifferenceInTime()
  {
    String dateTemp = ServiceLocator.SaveSystem.GetCurrentTime();
    // The saved time is stored as a string holding a DateTime.ToBinary value, so it has to parse
    // as a long; if the save system returns null, Convert.ToInt64 gives 0.
    long tempo = Convert.ToInt64(dateTemp);
    oldDate = DateTime.FromBinary(tempo);
    // Local time is compared against the saved value, so a change to the device clock moves the
    // refresh forward or back.
    currentDate = DateTime.Now;
    difference = currentDate.Subtract(oldDate);
  }

  /// <summary>
  /// Verifies if is possible to generate new available cards for the shop.
  /// </summary>
  /// <returns>bool</returns>
  private bool CompareDate()
  {
    // A null value means no shop time has been saved yet. In that case the branch below starts a
    // new period without comparing anything.
    string temp = ServiceLocator.SaveSystem.GetCurrentTime();

    if (temp != null)
    {
      RefreshDifferenceInTime();
      if (difference >= ShopInterval)
      {
        // A new timestamp is saved before the purchase limits are reset, so the next comparison
        // measures from this refresh.
        ServiceLocator.SaveSystem.SaveCurrentTime();
        ResetPurchasedCards();

        // UpdateShopCard reads the buttons' cardIndex values, which at this point still point to
        // the previous offer; GenerateCardsForShop sets the new ones after this method returns
        // true.
        UpdateShopCard();
        return true;
      }

    }
    else
    {
      ServiceLocator.SaveSystem.SaveCurrentTime();
      ResetPurchasedCards();
      UpdateShopCard();
      return true;
    }

    return false;
  }

  //============================================ UI Modifier Methods ================================================================================================
  #region UIModifiers
  /// <summary>
  /// Updates the currencies on the screen.
  /// </summary>
  private void UpdateCurrency()
  {
    coins.text = model.playerCoins.ToString();
    coinsShop.text = model.playerCoins.ToString();
    aiCoinsText.text = model.playerCoins.ToString();

    medalsShop.text = model.playerMedals.ToString();
    aiMedalsText.text = model.playerMedals.ToString();
    ether.text = model.playerEther.ToString();
    medals.text = model.playerMedals.ToString();
  }

  /// <summary>
  /// Updates the player's basic informations.
  /// </summary>
  private void UpdatePlayerInfo()
  {
    playerLevel.text = string.Format("Level {0}", model.playerLevel);
    playerName.text = model.playerName;
    // Progress from 0 to 100 is mapped onto a bar height from 15 to 88. For example, 50% gives
    // 51.5. The width is kept as it is.
    islandProgressBar.sizeDelta = new Vector2(islandProgressBar.rect.width, Remap(0, 100, 15, 88, GetProgressForNextIsland()));
    // heroesDeck is indexed from 0 while the current character number starts at 1, hence the minus
    // one.
    if (cardDB != null && cardDB.heroesDeck != null)
      avatarImage.sprite = cardDB.heroesDeck[cardDB.GetCurrentCharacter - 1].avatarImage;
  }

  /// <summary>
  /// Gets the progress for the next island on the islands map
  /// </summary>
  /// <returns>float as progress</returns>
  private float GetProgressForNextIsland()
  {
    var coreEtherValue = playerLevelingScriptableObject.GetEtherNeededForNextIsland(model.playerLevel);
    currentIslandLevel = coreEtherValue.currentIsland;
    // Once the island index passes the end of the sprite list, the last sprite that was shown
    // stays in place; no index error is raised.
    if (currentIslandLevel < islands.Length)
      islandMain.sprite = islands[currentIslandLevel];
    return coreEtherValue.progressOfCurrentIsland;
  }

	/// <summary>
	/// Updates the rewards on the screen.
	/// </summary>
	private void UpdateRewards()
  {
    // The maximum of 10 is a fixed part of the display text and is not read from the model.
    dailyReward.text = string.Format("{0:D} / 10", model.dailyRewardsRedeemed);
    hourlyReward.text = string.Format("{0:D} / 10", model.hourlyRewardsRedeemed);
  }

  /// <summary>
  /// Updates the main belt.
  /// </summary>
  public void UpdateSpellsBar()
  {
    // The loop follows model.selectedAIs, so deckAis must have at least as many entries.
    for (int i = 0; i < model.selectedAIs.Length; i++)
    {
      // The fill bar is updated even when avatarBG is missing; only the icon update depends on
      // avatarBG.
      deckAis[i].fillBar.fillAmount = model.selectedAIs[i].progressToNextLvl;

      if (deckAis[i].avatarBG != null)
      {
        deckAis[i].avatarImage.sprite = GetEquipedCardImage(i);
      }
    }
  }

  /// <summary>
  /// Updates available AIs
  /// </summary>
  private void UpdateAvailableAis()
  {
    for (int i = 0; i < model.availableAIs.Length; i++)
    {
      // A card counts as owned when it has collectables or a level. Otherwise it stays locked, and
      // the unlock-level text is shown only while the player is below that level.
      if (model.availableAIs[i].collectables > 0 || model.availableAIs[i].currentLevel > 0)
      {
        availableAis[i].lockOverlay.gameObject.SetActive(false);
        availableAis[i].unlockLevel.gameObject.SetActive(false);
      }
      else if (model.playerLevel >= model.availableAIs[i].unlockLevel)
      {
        availableAis[i].lockOverlay.gameObject.SetActive(true);
        availableAis[i].unlockLevel.gameObject.SetActive(false);
      }
      else
      {
        availableAis[i].lockOverlay.gameObject.SetActive(true);
        availableAis[i].unlockLevel.gameObject.SetActive(true);
        availableAis[i].unlockLevel.text = string.Format("Unlocks at level <color=#ffff00ff>{0}</color>", model.availableAIs[i].unlockLevel);
      }

      //Sprite
      Image image = availableAis[i].Image;
      if (image != null)
        image.sprite = GetAvailableCardImage(i);

      //Level
      TextMeshProUGUI levelText = availableAis[i].levelText;
      if (levelText != null)
      {
        // The level label is written only for cards above level 0, so a level-0 card keeps
        // whatever text the prefab had.
        if (model.availableAIs[i].currentLevel > 0)
        {
          // The item is formatted with the D format, so "{00:D}" prints the level without padding,
          // for example "LVL. 7".
          levelText.text = string.Format("LVL. {00:D}", model.availableAIs[i].currentLevel);
        }
      }


      //Fill Bar
      image = availableAis[i].levelBar;
      if (image != null)
        image.fillAmount = model.availableAIs[i].progressToNextLvl;
    }
 
    // Every redraw writes all cards' levels and collectables back to the save system, not only the
    // cards that changed.
    UpdatePrefsSavedData();
  }

  /// <summary>
  /// Update saved data for available cards.
  /// </summary>
  private void UpdatePrefsSavedData()
  {
    PlayerAllCardsData newData = new PlayerAllCardsData();
    // Both saved arrays are indexed by card database position, which matches the card-id indexing
    // used when they are read back in InitializeAvailableAIs.
    newData.cardsLevel = new int[cardDB.Length];
    newData.cardsCollected = new int[cardDB.Length];
    for (int i = 0; i < cardDB.Length; i++)
    {
      var card = cardDB[i];
      newData.cardsLevel[i] = card.currentLevel;
      newData.cardsCollected[i] = card.collectables;
    }

    ServiceLocator.SaveSystem.SavePlayerCardData(newData);
  }

  /// <summary>
  /// Updates character selection
  /// </summary>
  public void UpdateCharacterSelection()
  {
    // selectedCharacter starts at 1, and heroesDeck is indexed from 0.
    var deckCharacter = ServiceLocator.cardDatabase.heroesDeck[model.selectedCharacter - 1];
    titleBarBG.color = deckCharacter.deckBarColor;
    deckCharacterNameText.text = deckCharacter.name;

    // Only selections 1 to 3 do anything here; any other value updates the title bar but leaves
    // the selection state and lastSelectedCharacter unchanged.
    switch (model.selectedCharacter)
    {
      case 1:
        SetCharacterAsSelected(0);
        // Only the previously selected hero shrinks; if the same hero is chosen again, nothing
        // bounces out.
        if (lastSelectedCharacter == 2)
          StartCoroutine(BounceCharacterOut(characters[1].transform));
        if (lastSelectedCharacter == 3)
          StartCoroutine(BounceCharacterOut(characters[2].transform));

        StartCoroutine(BounceCharacterIn(characters[0].transform));
        SetAIBarColor(1);

        lastSelectedCharacter = model.selectedCharacter;
          break;
      case 2:
        SetCharacterAsSelected(1);
        if (lastSelectedCharacter == 1)
          StartCoroutine(BounceCharacterOut(characters[0].transform));
        if (lastSelectedCharacter == 3)
          StartCoroutine(BounceCharacterOut(characters[2].transform));
        StartCoroutine(BounceCharacterIn(characters[1].transform));
        SetAIBarColor(2);

        lastSelectedCharacter = model.selectedCharacter;
        break;
      case 3:
        SetCharacterAsSelected(2);
        if (lastSelectedCharacter == 1)
          StartCoroutine(BounceCharacterOut(characters[0].transform));
        if (lastSelectedCharacter == 2)
          StartCoroutine(BounceCharacterOut(characters[1].transform));
        StartCoroutine(BounceCharacterIn(characters[2].transform));
        SetAIBarColor(3);

        lastSelectedCharacter = model.selectedCharacter;
        break;
    }
  }

  /// <summary>
  /// Sets the color of color bar for AI cards in main belt.
  /// </summary>
  /// <param name="_characterSelected">Character selected</param>
  private void SetAIBarColor(int _characterSelected)
  {
    for (int i = 0; i < deckAis.Length; i++)
    {
      // Selections 1 and 2 get their own colour; every other value, 3 included, falls through to
      // the last colour.
      if (_characterSelected == 1)
      {
        deckAis[i].fillBar.color = new Color32(233, 127, 2, 255);
      }
      else if (_characterSelected == 2)
      {
        deckAis[i].fillBar.color = new Color32(235, 201, 47, 255);
      }

      else
      {
        deckAis[i].fillBar.color = new Color32(105, 206, 236, 255);
      }
    }
  }

  /// <summary>
  /// Bounce in animation for characters.
  /// </summary>
  /// <param name="_transform">Character transform</param>
  /// <returns>IEnumerator</returns>
  private IEnumerator BounceCharacterIn(Transform _transform)
  {
    float minScale = 0.9f;
    Vector3 initialScale = new Vector3(1, 1, 1);
    float maxScale = 1.1f;

    var timer = 0f;
    // If bounceAnimationTime is 0 or less, the loop never runs and the scale stays where it is.
    // The last step can go past 1 by a little, and Lerp clamps it, so the animation ends exactly
    // at 1.1. For example, a hero selected in turn scales from 0.9 up to 1.1 and does not return
    // to 1.
    while (timer < bounceAnimationTime)
    {
      timer += Time.deltaTime;
      _transform.localScale = Vector3.Lerp(minScale * initialScale, maxScale * initialScale, timer / bounceAnimationTime);

      yield return null;
    }
  }

  /// <summary>
  /// Bounce out animation for characters.
  /// </summary>
  /// <param name="_transform">Character transform</param>
  /// <returns>IEnumerator</returns>
  private IEnumerator BounceCharacterOut(Transform _transform)
  {
    float minScale = 0.9f;
    Vector3 initialScale = new Vector3(1, 1, 1);
    float maxScale = 1.1f;

    var timer = 0f;
    while (timer < bounceAnimationTime)
    {
      timer += Time.deltaTime;
      // Runs from 1.1 down to 0.9, so a hero that is deselected ends up slightly smaller than its
      // default scale.
      _transform.localScale = Vector3.Lerp(maxScale * initialScale, minScale * initialScale, timer / bounceAnimationTime);

      yield return null;
    }
  }
  #endregion UIModifiers

 
  //============================================ Shop cards and panels methods ================================================================================================
  #region ShopCardsPanelsDrivers
  /// <summary>
  /// Generates new cards based on their index values.
  /// </summary>
  /// <returns>Array of index of new generated cards</returns>
  private int[] GenerateRandomCardsForShop()
  {
    // CompareDate also saves the new time and resets the purchase limits when it returns true, so
    // calling it changes the period.
    if (CompareDate())
    {
      List<int> randomCards = new List<int>();

      // Four distinct indexes are drawn. If the database holds fewer than four cards, the retry
      // loop below can never finish.
      for (int i = 0; i < 4; i++)
      {
        int index = UnityEngine.Random.Range(0, cardDB.Length);
        // Duplicates are drawn again, so no card appears twice in the same offer.
        while (randomCards.Contains(index))
        {
          index = UnityEngine.Random.Range(0, cardDB.Length);
        }

        randomCards.Add(index);
      }

      ServiceLocator.SaveSystem.SetRandomCardsForShop(randomCards.ToArray());
      return randomCards.ToArray();
    }
    else
    {
      // Between refreshes, the offer saved at the last refresh is used again, so restarting the
      // game keeps the same cards.
      return ServiceLocator.SaveSystem.GetRandomCardsForShop();
    }
  }

  /// <summary>
  /// Resets the purchased cards.
  /// </summary>
  private void ResetPurchasedCards()
  {
    for (int i = 0; i < cardPurchased.Length; i++)
    {
      // Each slot holds the number of purchases still allowed, not the number already bought, so a
      // reset means full stock.
      cardPurchased[i] = maxCardsForPurchase;
    }
  }
  
  /// <summary>
  /// Calls for generating new cards for the shop.
  /// </summary>
  public void GenerateCardsForShop()
  {
    // Purchase counts are reloaded from the save system before regenerating, so a refresh in
    // GenerateRandomCardsForShop below can overwrite them with a full reset.
    cardPurchased = ServiceLocator.SaveSystem.GetPurchasedCards();

    // Exactly four offers are shown, which matches the four indexes generated and needs at least
    // four shopCards entries.
    CardData[] availableCards = new CardData[4];
    int[] newCardsIndex = GenerateRandomCardsForShop();

    for (int i = 0; i < availableCards.Length; i++)
    {
      availableCards[i] = cardDB[newCardsIndex[i]];

      shopCards[i].avatarIcon.sprite = availableCards[i].cardPicture; //Displays the icon of the shop card
      shopCards[i].nameText.text = availableCards[i].name;            //Displays the name of the shop card
      shopCards[i].levelText.text = availableCards[i].currentLevel.ToString();  //Displays the current level of the shop card
      shopCards[i].cardsText.text = string.Format("{0} / {1}", //Displays the amount of collectables
        availableCards[i].collectables, availableCards[i].NextLevelCards);   
      shopCards[i].fillbar.fillAmount = availableCards[i].progressToNextLvl;        //Display the progress of the bar
      shopCards[i].coinText.text = availableCards[i].NextLevelCoins.ToString();     //Displays the cost of new level
      shopCards[i].button.cardIndex = newCardsIndex[i];//Sets the button card index variable

      // Only the Spell and AI types are styled here; a card of any other type keeps the outline
      // and rarity icon left by the previous card in that slot.
      if (availableCards[i].type == CardType.Spell)
      {
        if (availableCards[i].rarity != CardRarity.Normal)
        {
          shopCards[i].rarityIcon.sprite = spellRareIcon;
          shopCards[i].rarityIcon.enabled = true;
        }
        else
        {
          shopCards[i].rarityIcon.enabled = false;
        }

        shopCards[i].mainOutline.effectColor = spellOutlineColor;
        shopCards[i].headerBG.color = spellOutlineColor;
      }

      if (availableCards[i].type == CardType.AI)
      {
        if (availableCards[i].rarity != CardRarity.Normal)
        {
          shopCards[i].rarityIcon.sprite = unitRareIcon;
          shopCards[i].rarityIcon.enabled = true;
        }
        else
        {
          shopCards[i].rarityIcon.enabled = false;
        }

        shopCards[i].mainOutline.effectColor = unitOutlineColorShop;
        shopCards[i].headerBG.color = unitOutlineColorShop;
      }
    }

  }

  /// <summary>
  /// Updates the availability of the shop cards and saves the purchased cards.
  /// </summary>
  public void UpdateAvailableCards()
  {
    for (int i = 0; i < shopCards.Length; i++)
    {
      // A stock of 0, or a value above maxCardsForPurchase (for example a saved count from an
      // earlier, higher limit), is shown as sold out.
      if (cardPurchased[i] > 0 && cardPurchased[i] <= maxCardsForPurchase)
      {
        shopCards[i].availableText.text = string.Format("Available: {0}/{1}", cardPurchased[i], maxCardsForPurchase);
        shopCards[i].button.button.interactable = true;
        Color32 alpha = shopCards[i].button.buttonAlpha.color;
        alpha.a = 255;
        shopCards[i].button.buttonAlpha.color = alpha;
      }
      else
      {
        shopCards[i].availableText.text = "Sold Out";
        Color32 alpha = shopCards[i].button.buttonAlpha.color;
        // 33 out of 255 gives an alpha of about 13%, which dims the sold-out button.
        alpha.a = 33;
        shopCards[i].button.buttonAlpha.color = alpha;
        shopCards[i].button.button.interactable = false;
      }
    }

    // The limits are saved every time availability is redrawn, so this is also where purchases
    // made by other code are saved.
    ServiceLocator.SaveSystem.SetPurchasedCards(cardPurchased); 
  }

  /// <summary>
  /// Updates the values of the cards every-time a player replaces a card.
  /// </summary>
  public void UpdateShopCard()
  {
    for (int i = 0; i < shopCards.Length; i++)
    {
      // This refreshes the numbers only for the cards already on offer; icons, names and rarity
      // are set in GenerateCardsForShop.
      var cardToUpdateIndex = shopCards[i].button.cardIndex;
      shopCards[i].cardsText.text = string.Format("{0} / {1}", cardDB[cardToUpdateIndex].collectables, cardDB[cardToUpdateIndex].NextLevelCards);
      shopCards[i].fillbar.fillAmount = cardDB[cardToUpdateIndex].progressToNextLvl;
      shopCards[i].levelText.text = cardDB[cardToUpdateIndex].currentLevel.ToString();
      // The cost turns red when the player cannot afford the next level, using the same rule as
      // the upgrade checks.
      if (model.playerCoins < cardDB[cardToUpdateIndex].NextLevelCoins)
        shopCards[i].coinText.color = new Color32(255, 0, 0, 255);
      else
        shopCards[i].coinText.color = new Color32(255, 255, 255, 255);
    }
    UpdateAvailableCards();
  }

  #endregion ShopCardsPanelsDrivers

  //============================================ Information panel methods ================================================================================================
  #region InformationPanelStuff
  /// <summary>
  /// Updates the Information Panel on the Main Belt.
  /// </summary>
  /// <param name="index">Card's index</param>
  /// <param name="inDeck">If the card is in the main belt</param>
  public void UpdateInfoPanel(int index, bool inDeck)
  {
    swapIndex = index;
    // The object is activated before SetIndex, so that its OnEnable has already run when SetIndex
    // is called.
    upgradeBTN.gameObject.SetActive(true); //required to start the upgradeBTN script onEnable
    CardData tempCard;
    if (inDeck)
    {
      tempCard = model.selectedAIs[index];
      upgradeBTN.SetIndex(tempCard.id, inDeck, index);
    }
    else
    {
      tempCard = model.availableAIs[index];
      upgradeBTN.SetIndex(tempCard.id, inDeck, index);
    }

    coinCostText.text = tempCard.NextLevelCoins.ToString();
    if (model.playerCoins < tempCard.NextLevelCoins) coinCostText.color = new Color32(255, 0, 0, 255);
    else coinCostText.color = new Color32(255, 255, 255, 255);

    if (infoPanelIcon != null)
      infoPanelIcon.sprite = tempCard.cardPicture;

    if (infoPanelType != null && tempCard.name != null && infoPanelTitle != null)
    {
      infoPanelType.text = string.Format("<color=#ffff00ff>Type: </color>{0} <color=#ffff00ff>Lvl:</color> {1}", tempCard.type, tempCard.currentLevel);
      infoPanelTitle.text = string.Format("{0}", tempCard.name);
    }

    panelProgressBar.fillAmount = tempCard.progressToNextLvl;
    panelProgressBarText.text = string.Format("{0} / {1}", tempCard.collectables, tempCard.NextLevelCards);

    if (tempCard.type == CardType.AI)
    {
      UnitCardData tempCasting = tempCard as UnitCardData;
      // The result of the cast is replaced straight away by the calculator's card; -1 asks for the
      // card's current level.
      tempCasting = levelCalculator.GetUnitCardForSpecificLevel(tempCard.id, -1); //When -1 it is the current level
      infoPanelLeftText.text = "Hp\nRange\nFire Rate";
      infoPanelRightText.text = "Damage\nArmor\nSpeed";
      infoPanelLeftValues.text = string.Format("{0}\n{1}\n{2}",
        tempCasting.stats.maxHp,
        tempCasting.stats.rangeOfAttack,
        tempCasting.stats.fireRate);

      infoPanelRightValues.text = string.Format("{0}\n{1}\n{2}",
        tempCasting.stats.baseStr,
        tempCasting.stats.armour,
        tempCasting.stats.speed);

      if (tempCard.rarity != CardRarity.Normal)
      {
        rarityIconPopUp.sprite = unitRareIcon;
        rarityIconPopUp.enabled = true;
        rarityTextPopUp.text = tempCard.rarity.ToString();
      }
      else
	    {
        rarityIconPopUp.enabled = false;
        rarityTextPopUp.text = CardRarity.Normal.ToString();
      }

    }
	  else
	  {
      SpellCardData tempCasting = tempCard as SpellCardData;
      infoPanelLeftText.text = "Duration\nCoolDown\nPower";
      infoPanelRightText.text = string.Empty;
      infoPanelLeftValues.text = string.Format("{0}\n{1}\n{2}",
        tempCasting.stepsOfDuration[tempCard.currentLevel - 1],
        tempCasting.stepsOfCoolDown[tempCard.currentLevel - 1],
        tempCasting.power[tempCard.currentLevel - 1]
        );
      infoPanelRightValues.text = string.Empty;

      if (tempCard.rarity != CardRarity.Normal)
      {
        rarityIconPopUp.sprite = spellRareIcon;
        rarityIconPopUp.enabled = true;
        rarityTextPopUp.text = tempCard.rarity.ToString();
      }
      else
	    {
        rarityIconPopUp.enabled = false;
        rarityTextPopUp.text = CardRarity.Normal.ToString();
      }

    }
    
	if (infoPanelDescription != null && tempCard.description != null)
		infoPanelDescription.text = tempCard.description;
  }

  /// <summary>
  /// Updates the Information Panel on the Inventory page.
  /// </summary>
  /// <param name="index">Card's index</param>
  /// <param name="inDeck">If the card is in the main belt</param>
  public void UpdateInfoPanelForAis(int index, bool inDeck)
  {
    swapIndex = index;
    var cardToInfo = model.availableAIs[index];

    //change interactable clause on button 
    if (cardToInfo.currentLevel > 0 || cardToInfo.collectables > 0)
    {
      aiUpgradeBTN.SetInteractable(true);
      aiUseBTN.SetInteractable(true);
    }
    else
    {
      aiUpgradeBTN.SetInteractable(false);
      aiUseBTN.SetInteractable(false);
    } 

    aiUseBTN.index = index;

    aiUpgradeBTN.SetIndex(cardToInfo.id, inDeck, index);

    aiCoinCostText.text = cardToInfo.NextLevelCoins.ToString();
    if (model.playerCoins < cardToInfo.NextLevelCoins)
      aiCoinCostText.color = new Color32(255, 0, 0, 255);
    else
      aiCoinCostText.color = new Color32(255, 255, 255, 255);

    if (aiInfoPanelIcon != null)
      aiInfoPanelIcon.sprite = cardToInfo.cardPicture;

    if (aiInfoPanelType != null && cardToInfo.name != null && aiInfoPanelName != null)
    {
      aiInfoPanelName.text = string.Format("{0}", cardToInfo.name);
      aiInfoPanelType.text = string.Format("<color=#ffff00ff>Type: </color>{0} <color=#ffff00ff>Lvl:</color> {1}", cardToInfo.type, cardToInfo.currentLevel);
    }

    aiPanelProgressBar.fillAmount = cardToInfo.progressToNextLvl;
    aiPanelProgressBarText.text = string.Format("{0} / {1}", cardToInfo.collectables, cardToInfo.NextLevelCards);

    if (cardToInfo.type == CardType.AI)
    {
      aiLeftSideText.text = "Hp\nRange\nFire Rate";
      aiRightSideText.text = "Damage\nArmor\nSpeed";
      UnitCardData tempCasting = cardToInfo as UnitCardData;
      tempCasting = levelCalculator.GetUnitCardForSpecificLevel(cardToInfo.id, -1); //When -1 it is the current level
      aiLeftSideStats.text = string.Format("{0}\n{1}\n{2}",
        tempCasting.stats.maxHp,
        tempCasting.stats.rangeOfAttack,
        tempCasting.stats.fireRate);

      aiRightSideStats.text = string.Format("{0}\n{1}\n{2}",
        tempCasting.stats.baseStr,
        tempCasting.stats.armour,
        tempCasting.stats.speed);

      if (cardToInfo.rarity != CardRarity.Normal)
      {
        rareIcon.sprite = unitRareIcon;
        rareIcon.enabled = true;
        rareText.text = cardToInfo.rarity.ToString();
      }
      else
      {
        rareIcon.enabled = false;
        rareText.text = CardRarity.Normal.ToString();
      }

    }
    else
    {
      SpellCardData tempCasting = cardToInfo as SpellCardData;
      int statIndex = Mathf.Max(cardToInfo.currentLevel - 1, 0);
      aiLeftSideText.text = "Duration\nCoolDown\nPower";
      aiRightSideText.text = string.Empty;
      aiLeftSideStats.text = string.Format("{0}\n{1}\n{2}",
        tempCasting.stepsOfDuration[statIndex],
        tempCasting.stepsOfCoolDown[statIndex],
        tempCasting.power[statIndex]
        );
      aiRightSideStats.text = string.Empty;

      if (cardToInfo.rarity != CardRarity.Normal)
      {
        rareIcon.sprite = spellRareIcon;
        rareIcon.enabled = true;
        rareText.text = cardToInfo.rarity.ToString();
      }
      else
      {
        rareIcon.enabled = false;
        rareText.text = CardRarity.Normal.ToString();
      }

    }

    if (aiInfoPanelDescription != null && cardToInfo.description != null)
      aiInfoPanelDescription.text = cardToInfo.description;

	  //Update Border
    UpdateSelectedAiBorder(index);
  }

  private void UpdateSelectedAiBorder(int _index)
  {
    for (int i = 0; i < availableAis.Length; i++)
    {
      if (i == _index)
        availableAis[i].selected = true;
      else
        availableAis[i].selected = false;
    }
  }

  /// <summary>
  /// Activates or disable information panel.
  /// </summary>
  /// <param name="status">true or false</param>
  public void activateInfoPanel(bool status)
  {
    infoPanel.SetActive(status);
  }
  #endregion InformationPanelStuff

  //============================================ Auxiliar methods ================================================================================================
  #region Auxiliar
  /// <summary>
  /// Gets the card equiped in the main belt's icon to show in the inventory select mode.
  /// </summary>
  /// <param name="index">Card's index</param>
  /// <returns>Card's picture as sprite</returns>
  private Sprite GetEquipedCardImage(int index)
  { return model.selectedAIs[index].cardPicture; }

  /// <summary>
  /// Gets the selected card on the inventory page to be shown and equiped on main belt if the player chooses it.
  /// </summary>
  /// <param name="index">Card's index</param>
  /// <returns>Card's picture as sprite</returns>
  private Sprite GetAvailableCardImage(int index)
  { return model.availableAIs[index].cardPicture; }
  #endregion Auxiliar

  //============================================ Stuff for switching with select mode ============================================================================================================
  #region SellectAndSwitchStuff
  /// <summary>
  /// Enables Select Mode for swapping between the main belt and the available cards
  /// </summary>
  /// <param name="index">Available card's index</param>
  public void SelectModePanel(int index)
  {
    DisableErrorLimitHero();
    selectModeTitle.SetActive(true);
    selectModeIcon.sprite = GetAvailableCardImage(index);
    selectModeName.text = model.availableAIs[index].name;
    swapIndex = index;
    for (int i = 0; i < deckAis.Length; i++)
    {
      deckAis[i].buttonScript.onSelectMode = true;
      // Only belt slots of the same type as the chosen card shake, which shows where it can go;
      // every slot still enters select mode.
      if (model.selectedAIs[i].type == model.availableAIs[swapIndex].type)
        deckAis[i].animator.SetBool("shake", true);
    }
  }

  /// <summary>
  /// Disables select mode
  /// </summary>
  public void DisableSelectedMode()
  {
    selectModeTitle.SetActive(false);
    for (int i = 0; i < deckAis.Length; i++)
    {
      deckAis[i].buttonScript.onSelectMode = false;
      deckAis[i].animator.SetBool("shake", false);
    }
  }

  /// <summary>
  /// Disables error message
  /// </summary>
  public void DisableErrorLimitHero()
  {
    errorLimit.SetActive(false);
  }

  /// <summary>
  /// Enables error message
  /// </summary>
  public void EnableErrorLimitHero()
  {
    errorLimit.SetActive(true);
  }
  #endregion SellectAndSwitchStuff

  private void InitializeAvailableAIs()
  {
    availableAis = new AvailableUICardReferences[model.availableAIs.Length];

    GameObject availableCardGO;
    // The usable width is 70% of the screen (80% minus 10%). For example, a 1080 px screen with a
    // divisor of 4.5 gives cards of 168 px.
    var sizeX = Screen.width * 0.8f - (Screen.width * 0.1f);
    float cardSize = sizeX / AvailableAis_size;
    // The level bar is 15% of the card's height, and the icon is shrunk from the top by that
    // height plus 10.
    Vector2 levelbarSize = new Vector2(cardSize, cardSize * 0.15f);
    for (int i = 0; i < model.availableAIs.Length; i++)
    {
      availableCardGO = Instantiate(availableAIs_CardPrefab);

      //Correct the Size
      availableCardGO.transform.SetParent(availableAIs_group.transform);
      availableCardGO.name = "Available UI Card (" + i + ")";

      availableAis[i] = availableCardGO.GetComponent<AvailableUICardReferences>();
      availableAis[i].background.rectTransform.sizeDelta = new Vector2(cardSize, cardSize - 10);
      availableAis[i].levelBarGroup.sizeDelta = levelbarSize;
      availableAis[i].Image.rectTransform.offsetMax = new Vector2(0, Mathf.Abs(levelbarSize.y + 10) * -1);

      //Setup locked
      if (cardsFromPlayerPrefs.cardsCollected[model.availableAIs[i].id] > 0 || cardsFromPlayerPrefs.cardsLevel[model.availableAIs[i].id] > 0)
      {
        availableAis[i].lockOverlay.gameObject.SetActive(false);
      }

    }
  }

  //============================================ Card View Move ================================================================================================
  #region CardViewMove
  private IEnumerator PaginationBGUP()
  {
    var timer = 0f;

    // The flag is set when the animation starts, so PaginationBGManager does not start a second
    // rise while one is running.
    paginationIsUp = true;
    while (timer < paginationBgAnimationTime)
    {
      timer += Time.deltaTime;
      paginationBG.anchoredPosition = Vector2.Lerp(paginationBgPositionDown, paginationBgPositionUp, timer / paginationBgAnimationTime);
      yield return null;
    }
  }

  private IEnumerator PaginationBGDown()
  {
    var timer = 0f;

    while (timer < paginationBgAnimationTime)
    {
      timer += Time.deltaTime;
      paginationBG.anchoredPosition = Vector2.Lerp(paginationBgPositionUp, paginationBgPositionDown, timer / paginationBgAnimationTime);
      yield return null;
    }

    // The flag is cleared only when the descent finishes, so calls made while it is still running
    // start no second animation.
    paginationIsUp = false;
  }

  public void PaginationBGManager()
  {
    // Page 2 is the one where the pagination background rests in its lower position; every other
    // page raises it.
    if (horizontalManager.CurrentPage != 2)
    {
      if (paginationIsUp == false)
        StartCoroutine(PaginationBGUP());
    }
    else
    {
      if (paginationIsUp)
        StartCoroutine(PaginationBGDown());
    }
  }
  #endregion CardViewMove

  /// <summary>
  /// Function to make a value from a range to another range
  /// </summary>
  /// <param name="OldMin">Old min range</param>
  /// <param name="OldMax">Old max range</param>
  /// <param name="NewMin">New min range</param>
  /// <param name="NewMax">New max range</param>
  /// <param name="OldValue">Value</param>
  /// <returns>Value in the new range</returns>
  private float Remap(float OldMin, float OldMax, float NewMin, float NewMax, float OldValue)
  {
    // If OldMin equals OldMax, this divides by zero and returns infinity or NaN.
    float OldRange = (OldMax - OldMin);
    float NewRange = (NewMax - NewMin);
    float NewValue = (((OldValue - OldMin) * NewRange) / OldRange) + NewMin;
    return (NewValue);
  }

  public void HideUnusedScreens()
  {
    for (int i = 0;i < screens.Length;i++)
    {
      // Only the current page and its two neighbours stay active, so swiping to the next page
      // always finds it already enabled.
      if (i != horizontalManager._currentPage && i != horizontalManager._currentPage + 1 && i != horizontalManager._currentPage - 1)
        screens[i].SetActive(false);
      else
        screens[i].SetActive(true);
    }
  }

  //============================================ Methods required to follow a Model View Presenter coding pattern ================================================================================================
  /// <summary>
  /// Required method to follow a Model View Presenter coding pattern.
  /// </summary>
  /// <param name="hudMainMenuModel">Main Hub Menu's Interface</param>
  public override void SetHudMainMenuModel(IHudMainMenu hudMainMenuModel)
  {
    this.model = hudMainMenuModel;
  }
}
