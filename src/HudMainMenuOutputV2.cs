/*
 * Drives the main-menu HUD. It reads player and card state from an injected model and the shared
 * card database, then writes that state into the texts, images and buttons for currencies, player
 * level and island, hero cards, the equipped deck, the inventory grid, the shop and the card
 * pop-ups. SetHudMainMenuModel has to run before Start and Update, because almost every method
 * reads the model. Start builds the inventory cards, then loads or rolls the shop. After that,
 * Update redraws everything whenever the model's redraw flag is set, and clears the flag. Currency
 * rewards are shown by coroutines that count each label up from its pre-reward amount to the
 * model's total. A session-manager timer named "shop" rerolls the shop cards, and a check once per
 * Start keeps a count of days played in a row in player prefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gets its model through the SetHudMainMenuModel override and treats the model's redraw flag as
/// the single trigger for a full UI refresh.
/// </summary>
public class HudMainMenuOutputV2 : HudMainMenuComponent
{
    /// <summary>
    /// Stays null until SetHudMainMenuModel assigns it. Start, Update and the reward coroutines all
    /// dereference it.
    /// </summary>
    private IHudMainMenu model;
    /// <summary>
    /// Created in Start. Both info panels use it to fetch unit card data by id for the stat lines.
    /// </summary>
    private AILevelCalculator levelCalculator;


    /// <summary>
    /// Set from outside this class. GetCurrencyAnimation checks it once per frame and does not
    /// animate until it is true.
    /// </summary>
    public static bool serverDataReady;
    /// <summary>
    /// Static, so a reward queued before this menu loads survives until Start. Start plays the
    /// animation once and clears the flag.
    /// </summary>
    public static bool shouldPlayCurrencyReward = false;
    public static TypeOfReward typeofReward;
    /// <summary>
    /// These amounts are already included in the model's totals. UpdateCurrency subtracts them, so
    /// the labels show the pre-reward value until CountTo finishes and zeroes them. Example: 500
    /// coins with coinsToReward 100 shows 400, then counts up from 400 to 500.
    /// </summary>
    public static int coinsToReward = 0;
    public static int etherToReward = 0;
    public static int medalsToReward = 0;

    public AddingCurrencyAnimationReferences currenciesPrefab;
    [Header("Adding Currencies animation prefab")]
    public float secondsToWaitForNextAnimation = 2;
    public GameObject particlesForCoinsCurrency;
    public GameObject particlesForMedalsCurrency;
    public GameObject particlesForEtherCurrency;
    public ElementScaleAC coinComponent;
    public ElementScaleAC medalComponent;
    public ElementScaleAC etherComponent;

    [Header("Images, colors references")]
    public Sprite unitIcon;
    public Sprite spellIcon;
    public Sprite commonImageBG;
    public Sprite uncommonImageBG;
    public Sprite rareImageBG;
    public Sprite legendaryImageBG;
    public float AvailableAis_size = 4.5f;

    public Color32 unselectedScreenButton;
    public Color32 selectedScreenButton;

    /// <summary>
    /// Indexed by MainMenuScreens cast to int. screensButtons and pagesArrows use the same index
    /// for the screens that have a tab arrow.
    /// </summary>
    public GameObject[] screens;
    public Image[] screensButtons;

    [ReadOnly]
    public MainMenuScreens currentActivePage;

    [Header("Islands stuff")]
    public Image islandMain;
    public Sprite[] islands;
    public RectTransform islandProgressBar;
    /// <summary>
    /// Overwritten on every redraw by GetProgressForNextIsland.
    /// </summary>
    public int currentIslandLevel = 0;


    [Header("Horizontal Pages stuff")]
    public RectTransform paginationBG;
    public float paginationBgAnimationTime;
    /// <summary>
    /// Both positions are captured in Start from the scene layout. The up position sits 102 units
    /// above the down one.
    /// </summary>
    Vector2 paginationBgPositionDown;
    Vector2 paginationBgPositionUp;
    /// <summary>
    /// Becomes true when the rise starts and false only when the descent ends, so
    /// PaginationBGManager never starts a second animation in the same direction.
    /// </summary>
    bool paginationIsUp = false;
    private int currentPage;
    public GameObject[] pagesArrows;

    [Header("Player information elements")]
    public PlayerLeveling playerLevelingScriptableObject;
    public TextMeshProUGUI coins;
    public TextMeshProUGUI ether;
    public TextMeshProUGUI medals;
    public TextMeshProUGUI playerName;
    public TextMeshProUGUI playerLevel;
    public Image avatarImage;

    [Header("Character Stats")]
    public Color32 selectedColor;
    public Color32 selectedColorBackground;
    public Color32 unselectedColor;
    public Color32 unselectedColorextra;
    public Color32 unselectedColorBackground;
    public Sprite unselectedTexture;
    public Sprite selectedTexture;
    /// <summary>
    /// Parallel to cardDB.heroesDeck, so slot i always shows hero i.
    /// </summary>
    public CharacterSelectCardReferences[] characters;

    [Header("Images of MainBar / Inventory")]
    public MainBeltAisReferences[] deckAis;
    public GameObject noCardsPopUp;

    [Header("Inventory stuff")]
    public AvailableUICardReferences[] availableAis;
    public InventoryPopUp cardPopUp;
    public GameObject cardStoryPopUp;
    public GameObject availableAIs_group;
    public GameObject availableAIs_CardPrefab;

    /// <summary>
    /// Taken from the service locator in Awake, so it exists before Start and any handler use it.
    /// </summary>
    private CardDatabase cardDB;
    [Range(0f, 24f)]
    public int hoursToChangeShop = 0;
    [Range(0f, 60f)]
    public int minutesToChangeShop = 0;

    public UnitShopCardReferencesV2[] shopCards;
    public TextMeshProUGUI cardTimer;

    [Header("Shop stuff")]
    public Color32 unitOutlineColorShop = new Color32(3, 133, 98, 255);

    /// <summary>
    /// Purchases left per shop slot. It is loaded from the save system. A value from 1 to
    /// maxCardsForPurchase keeps the slot buyable. A reroll resets every entry to
    /// maxCardsForPurchase.
    /// </summary>
    public int[] cardPurchased;
    public int maxCardsForPurchase = 5;

    [Header("Information Panel for Selected elements")]
    public GameObject infoPanel;
    public Image infoPanelIcon;
    public TextMeshProUGUI infoPanelTitle;
    public TextMeshProUGUI infoPanelType;
    public TextMeshProUGUI infoPanelDescription;
    public UpgradeButtonV2 upgradeBTN;
    public TextMeshProUGUI coinCostText;
    public Image panelProgressBar;
    public TextMeshProUGUI panelProgressBarText;
    public TextMeshProUGUI infoPanelLeftText;
    public TextMeshProUGUI infoPanelRightText;
    public TextMeshProUGUI infoPanelLeftValues;
    public TextMeshProUGUI infoPanelRightValues;
    public Image rarityIconPopUp;
    public TextMeshProUGUI rarityTextPopUp;

    [Header("Information Panel for AI elements")]
    public Image aiInfoPanelIcon;
    public TextMeshProUGUI errorText;
    public TextMeshProUGUI aiInfoPanelName;
    public TextMeshProUGUI aiInfoPanelType;
    public TextMeshProUGUI aiInfoPanelDescription;
    public UpgradeButtonV2 aiUpgradeBTN;
    public HudInventoryUseButtonV2 aiUseBTN;
    public TextMeshProUGUI aiCoinCostText;
    public Image aiPanelProgressBar;
    public TextMeshProUGUI aiPanelProgressBarText;
    public TextMeshProUGUI aiLeftSideText;
    public TextMeshProUGUI aiLeftSideStats;
    public Image rareIcon;
    public TextMeshProUGUI rareText;

    [Header("Select Mode elements")]
    public bool inSelectMode;
    public Image selectModeBG;
    public GameObject selectModeTitle;
    public Image selectModeIcon;
    public TextMeshProUGUI selectModeLevel;
    public Image selectModeType;
    public TextMeshProUGUI selectModeName;
    public GameObject errorLimit;

    [Header("Character Selection elements")]
    public float bounceAnimationTime;

    [Space(20)]
    public int swapIndex;


    /// <summary>
    /// Number of consecutive days counted by CheckRetention. lastDate holds the stored timestamp in
    /// ticks.
    /// </summary>
    int daysInARow;
    long lastDate;
    /// <summary>
    /// Player-prefs keys for the last counted timestamp and the day count. The first one also
    /// serves as the analytics event name.
    /// </summary>
    const string retentionKey = "Retenti" + "onDays";
    const string retentionCountKey = "Retenti" + "onDaysCount";

    void Awake()
    {
        // Fetched in Awake because OnEnable and the session handlers can run before Start.
        cardDB = ServiceLocator.cardDatabase;
    }

    /// <summary>
    /// Runs as a coroutine so it can wait two frames before hiding screens.
    /// </summary>
    IEnumerator Start()
    {
        // Called first, before the card database is saved and any card UI is built.
        PlayerPrefsXGameSparksSaveData.GetSavedCards();

        if (shouldPlayCurrencyReward)
        {
            // The reward animation is started by name. Clearing the flag afterwards makes one
            // queued reward play only once.
            StartCoroutine("GetCurrencyAnimation", typeofReward);
            shouldPlayCurrencyReward = false;
        }

        // Both pagination positions must be stored before PaginationBGManager runs at the end of
        // this setup.
        paginationBgPositionDown = paginationBG.anchoredPosition;
        paginationBgPositionUp = new Vector2(paginationBG.anchoredPosition.x, paginationBG.anchoredPosition.y + 102);
        levelCalculator = new AILevelCalculator();

        cardDB.SaveChanges();
        // Has to run before the first Update, because UpdateAvailableAis walks the array it
        // creates.
        InitializeAvailableAIs();
        UpdateCharacterCardsStats();
        UpdateRemainingTimeForCards();
        // true means the saved shop cards are loaded; a new roll happens only if no cards were
        // saved.
        GenerateCardsForShop(true);

        // Forces a full redraw on the first Update.
        model.redraw = true;
        UpdateAvailableCards();
        PaginationBGManager();
        // The first Update runs while every screen is still active, so all of them get drawn.
        // HideUnusedScreens runs only after two frames.
        yield return 0;
        yield return 0;
        HideUnusedScreens();
        // Runs once per Start, so a day is counted at most once per menu load.
        CheckRetention();
    }

    /// <summary>
    /// Plays the reward named by the static typeofReward, for example after the static amounts were
    /// set while the menu was already open.
    /// </summary>
    public void TriggerCurrencyAnimation()
    {
        StartCoroutine("GetCurrencyAnimation", typeofReward);
    }

    /// <summary>
    /// The switch reads the static typeofReward field. CountTo starts in parallel for each
    /// currency, separated by secondsToWaitForNextAnimation.
    /// </summary>
    IEnumerator GetCurrencyAnimation(TypeOfReward _typeOfReward)
    {
        // Waits one frame at a time until server data is marked ready, so the model's totals
        // include the reward before start values are taken.
        while (!serverDataReady)
        {
            yield return 0;
        }
        switch (typeofReward)
        {
            case TypeOfReward.None:
                yield break;
            // Ether counts first, coins later. Each count starts from the model total minus its
            // reward amount.
            case TypeOfReward.AfterMatch:
                {
                    currenciesPrefab.etherText.text = "+" + etherToReward.ToString();
                    int target = model.playerEther;
                    // Example: 300 ether with etherToReward 50 counts the label from 250 to 300
                    // over 2 seconds.
                    CurrencyAnimationParameters afterMatchCurrencyParameters = new CurrencyAnimationParameters(model.playerEther - etherToReward, target, ether, 2.0f, currenciesPrefab.etherCurrencyAnimation, CurrencyAnimationType.Ether);
                    StartCoroutine("CountTo", afterMatchCurrencyParameters);
                    yield return new WaitForSeconds(secondsToWaitForNextAnimation);
                    currenciesPrefab.coinText.text = "+" + coinsToReward.ToString();
                    target = model.playerCoins;
                    afterMatchCurrencyParameters.UpdateValues(model.playerCoins - coinsToReward, target, coins, 2.0f, currenciesPrefab.coinCurrencyAnimation, CurrencyAnimationType.Coins);
                    StartCoroutine("CountTo", afterMatchCurrencyParameters);
                    break;
                }
            case TypeOfReward.Chest:
                {
                    currenciesPrefab.coinText.text = "+" + coinsToReward.ToString();
                    int target = model.playerCoins;
                    CurrencyAnimationParameters afterMatchCurrencyParameters = new CurrencyAnimationParameters(model.playerCoins - coinsToReward, target, coins, 2.0f, currenciesPrefab.coinCurrencyAnimation, CurrencyAnimationType.Coins);
                    StartCoroutine("CountTo", afterMatchCurrencyParameters);
                    // The medal count-up, and the wait before it, happen only when the chest gave
                    // medals.
                    if (medalsToReward > 0)
                    {
                        yield return new WaitForSeconds(secondsToWaitForNextAnimation);
                        currenciesPrefab.medalText.text = "+" + medalsToReward.ToString();
                        target = model.playerMedals;
                        afterMatchCurrencyParameters.UpdateValues(model.playerMedals - medalsToReward, target, medals, 2.0f, currenciesPrefab.medalCurrencyAnimation, CurrencyAnimationType.Medals);
                        StartCoroutine("CountTo", afterMatchCurrencyParameters);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Waits one second, then replays the reward animation and waits for its clip. It then starts
    /// the scale and particle effects for the chosen currency, lerps the label up, and finally sets
    /// the exact target and clears all effects and reward amounts.
    /// </summary>
    IEnumerator CountTo(CurrencyAnimationParameters _parameters)
    {
        yield return new WaitForSeconds(1.0f);

        if (_parameters.animationObject != null)
        {
            // Turning the object off and on again restarts its Animator from the default state, so
            // the clip plays from the start.
            _parameters.animationObject.gameObject.SetActive(false);
            _parameters.animationObject.gameObject.SetActive(true);
            // Waits for the length of the state the Animator is in right after being re-enabled.
            yield return new WaitForSeconds(_parameters.animationObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        }
        else
        {
            // The path with no animation object, used by ExecuteCountAnimation. It waits for the
            // shared feedback prefab's animation length minus the one second already waited.
            yield return new WaitForSeconds(BuyCurrenciesFeedbackManager.instantiatedPrefab.coinsToCurrencyAnimationObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length - 1.0f);
        }
        switch (_parameters.currencyAnimationType)
        {
            case CurrencyAnimationType.Coins:
                coinComponent.Play();
                particlesForCoinsCurrency.SetActive(true);
                break;
            case CurrencyAnimationType.Medals:
                medalComponent.Play();
                particlesForMedalsCurrency.SetActive(true);
                break;
            case CurrencyAnimationType.Ether:
                etherComponent.Play();
                particlesForEtherCurrency.SetActive(true);
                break;
        }

        int start = _parameters.start;

        float timer = 0;
        while (timer < _parameters.duration)
        {
            float progress = timer / _parameters.duration;
            // Example: start 400, target 500, duration 2. At timer 1, progress is 0.5 and the
            // label shows 450.
            _parameters.targetObject.text = string.Format("{0:D}", ((int)Mathf.Lerp(start, _parameters.target, progress)).ToString());
            yield return null;
            timer += Time.deltaTime;
        }


        // The loop stops before progress reaches 1, so this line writes the exact target.
        _parameters.targetObject.text = string.Format("{0:D}", _parameters.target.ToString());
        DisableAllCurrencyEffects();
        // All three amounts are zeroed, not only the animated one. The redraw that follows makes
        // UpdateCurrency show the full totals.
        etherToReward = 0;
        coinsToReward = 0;
        medalsToReward = 0;
        model.redraw = true;

    }

    /// <summary>
    /// Counts coins or medals up from total minus reward. Passing a null animation object makes
    /// CountTo take its wait from the feedback prefab.
    /// </summary>
    public void ExecuteCountAnimation( bool isForCoins)
    {
        if (isForCoins)
        {
            CurrencyAnimationParameters afterChestCurrencyParameters = new CurrencyAnimationParameters(model.playerCoins - coinsToReward, model.playerCoins, coins, 2.0f, null, CurrencyAnimationType.Coins);
            StartCoroutine("CountTo", afterChestCurrencyParameters);
        }
        else
        {
            CurrencyAnimationParameters afterChestCurrencyParameters = new CurrencyAnimationParameters(model.playerMedals - medalsToReward, model.playerMedals, medals, 2.0f, null, CurrencyAnimationType.Medals);
            StartCoroutine("CountTo", afterChestCurrencyParameters);
        }
    }

    /// <summary>
    /// Stops all three scale effects and hides all three particle objects, whichever currency was
    /// animating.
    /// </summary>
    private void DisableAllCurrencyEffects()
    {
        coinComponent.Stop();
        medalComponent.Stop();
        etherComponent.Stop();
        particlesForCoinsCurrency.SetActive(false);
        particlesForMedalsCurrency.SetActive(false);
        particlesForEtherCurrency.SetActive(false);
    }


    /// <summary>
    /// StopAllCoroutines also ends the shop timer loop and any pagination slide, so the timer loop
    /// is started again right away.
    /// </summary>
    public void StopAllCurrencyAnimationEffects()
    {
        DisableAllCurrencyEffects();
        StopAllCoroutines();
        StartCoroutine("UpdateTimerRoutine");
    }

    /// <summary>
    /// OnEnable runs before Start, so the session events can arrive before the shop has been built.
    /// </summary>
    void OnEnable()
    {
        SessionManager.OnSessionValidated += OnSessionValidated;
        SessionManager.OnTimerFinished += OnTimerFinished;
        SessionManager.OnTimerValidated += OnTimerValidated;
        // The timer label refreshes once per second for as long as the component is enabled.
        StartCoroutine("UpdateTimerRoutine");
    }

    /// <summary>
    /// Unsubscribes from the static SessionManager events so a disabled menu gets no callbacks.
    /// This also stops every coroutine.
    /// </summary>
    void OnDisable()
    {
        SessionManager.OnSessionValidated -= OnSessionValidated;
        SessionManager.OnTimerFinished -= OnTimerFinished;
        SessionManager.OnTimerValidated -= OnTimerValidated;
        StopAllCoroutines();
    }

    public void OnSessionValidated(bool isFirstSession)
    {
        Debug.Log("On Session Validated. First Session[" + isFirstSession + "]");
        // On a first session no saved shop exists to load, so a fresh roll is made.
        if (isFirstSession)
        {
            GenerateCardsForShop(false);
        }
    }

    public void OnTimerFinished(string timerId)
    {
        Debug.LogFormat("OnTimer Finished[{0}]", timerId);

        // Only the "shop" timer matters. The cards are rerolled, and the timer is restarted with
        // the session manager's shop duration.
        if (timerId == "shop")
        {
            Debug.Log("Generate shop cards after timer finished");

            GenerateCardsForShop(false);
            ServiceLocator.sessionManager.ResetTimerWithNewDuration(timerId, ServiceLocator.sessionManager.GetShopDurationInSeconds(), true);
        }
    }

    public void OnTimerValidated(Timer timer)
    {
        // Refreshes the countdown as soon as the shop timer is confirmed, without waiting for the
        // next tick.
        if (timer.id == "shop")
        {
            UpdateRemainingTimeForCards();
        }
    }

    /// <summary>
    /// Uses real time, so Time.timeScale does not affect it. It loops until stopped by
    /// StopAllCoroutines.
    /// </summary>
    IEnumerator UpdateTimerRoutine()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(1);
            UpdateRemainingTimeForCards();
        }
    }

	/// <summary>
	/// Does nothing unless the model's redraw flag is set. Anything that changes shown data sets
	/// the flag to request one full refresh.
	/// </summary>
	void Update ()
    {
        if (model.redraw)
        {
            UpdateCurrency();
            UpdatePlayerInfo();
            UpdateCharacterSelection();
            UpdateSpellsBar();

            // During the tutorial the grid is not refreshed, so lock states set by
            // TutorialLockAllAIs stay in place.
            if (ServiceLocator.SaveSystem.IsTutorialCompleted())
            {
                UpdateAvailableAis();
            }

            UpdateShopCard();
            // Cleared last, so a redraw requested during these updates is dropped.
            model.redraw = false;
        }
    }



    #region Character cards

    /// <summary>
    /// Hit points, armour and strength are shown multiplied by 120, and ammo as it is. Example:
    /// maxHp 5 shows as 600.
    /// </summary>
    public void UpdateCharacterCardsStats()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].heroeName.text = cardDB.heroesDeck[i].name;
            characters[i].avatarImage.sprite = cardDB.heroesDeck[i].avatarImage;
            characters[i].statsValue.text = string.Format("{0}\n{1}\n{2}\n{3}",
                (120 * cardDB.heroesDeck[i].heroStats.maxHp).ToString(),
                cardDB.heroesDeck[i].heroStats.maxAmmo.ToString(),
                (120 * cardDB.heroesDeck[i].heroStats.armour).ToString(),
                (120 * cardDB.heroesDeck[i].heroStats.baseStr).ToString()
                );
            characters[i].spellsLimitValue.text = "x " + cardDB.heroesDeck[i].numberOfSpells.ToString();
            characters[i].unitssLimitValue.text = "x " + cardDB.heroesDeck[i].numberOfAi.ToString();

        }
    }

    #endregion

    #region Cards upgrade
    public void UpgradeCard(int _index, CardData _card, bool _inDeck)
    {
        if (_card != null)
        {
            // Upgrades only when the card has enough copies, is below its max level, and the
            // player can pay the coin cost.
            if ((_card.collectables >= _card.NextLevelCards) && (_card.currentLevel < _card.MaxLevel) && (model.playerCoins >= _card.NextLevelCoins))
            {
                // Spends the copies and coins before raising the level, so the NextLevel values
                // used here are those of the old level.
                _card.collectables -= _card.NextLevelCards;
                model.ReduceCoins(_card.NextLevelCoins);
                _card.currentLevel++;

                // The info panel and deck bar are refreshed at once. The inventory pop-up is
                // refreshed too when the card came from the inventory.
                UpdateInfoPanel(_index, _inDeck);
                UpdateSpellsBar();

                if (!_inDeck)
                {
                    UpdateInfoPanelForAis(_index, false);
                }

                // Saves the new copy count and level after the in-memory change.
                ServiceLocator.SaveSystem.SavePlayerCardData(_card.id, _card.collectables, _card.currentLevel);
            }
        }
    }
    #endregion

    #region Character Selection

    /// <summary>
    /// The chosen hero's button is disabled so it cannot be picked again, and every other hero's
    /// button is enabled.
    /// </summary>
    private void SetCharacterAsSelected(int _characterIndex)
    {
        if (_characterIndex > characters.Length)
        {
            return;
        }

        for (int i = 0; i < characters.Length; i++)
        {
            if (i == _characterIndex)
            {
                characters[i].avatarBG.color = selectedColorBackground;
                characters[i].button.enabled = false;
            }
            else
            {
                characters[i].avatarBG.color = unselectedColorBackground;
                characters[i].button.enabled = true;
            }
        }
    }

    private void SetAllCharactersAsUnselected()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].avatarBG.color = unselectedColorBackground;
            characters[i].button.enabled = true;
        }
    }
    #endregion

    #region CardsForShopData

    /// <summary>
    /// A zero remaining time is shown as loading, because the session manager has no running shop
    /// timer to report.
    /// </summary>
    private void UpdateRemainingTimeForCards()
    {
        TimeSpan t = ServiceLocator.sessionManager.GetTimerRemainingTime("shop");
        if (t == TimeSpan.Zero)
        {
            cardTimer.text = "Loading...";
        }
        else
        {
            cardTimer.text = string.Format("Next cards in: {0}", (t).GetTimeSpanToDHMSString());
        }
    }
    #endregion

    #region PlayerInformation

    private void UpdateCurrency()
    {
        // Subtracting the pending reward amounts keeps the labels at pre-reward values until
        // CountTo reaches them.
        coins.text = (model.playerCoins - coinsToReward).ToString();
        ether.text = (model.playerEther - etherToReward).ToString();
        medals.text = (model.playerMedals - medalsToReward).ToString();
    }

    private void UpdatePlayerInfo()
    {
        playerLevel.text = string.Format("Level {0}", model.playerLevel.ToString());
        playerName.text = model.playerName;
        // The island bar height maps progress 0 to 100 onto 15 to 88. Example: 50 becomes (50 ×
        // 73) / 100 + 15 = 51.5.
        islandProgressBar.sizeDelta = new Vector2(islandProgressBar.rect.width, Remap(0, 100, 15, 88, GetProgressForNextIsland()));
        // GetCurrentCharacter counts from 1, so the hero array is indexed with it minus one.
        if (cardDB != null && cardDB.heroesDeck != null && cardDB.GetCurrentCharacter - 1 < cardDB.heroesDeck.Length)
        {
            avatarImage.sprite = cardDB.heroesDeck[cardDB.GetCurrentCharacter - 1].avatarImage;
        }
    }
    #endregion

    #region SpellsBar

    /// <summary>
    /// Besides returning progress, this sets currentIslandLevel and swaps the island sprite, but
    /// only when that island has a sprite.
    /// </summary>
    private float GetProgressForNextIsland()
    {
        EtherData ether = playerLevelingScriptableObject.GetEtherNeededForNextIsland(model.playerLevel);
        currentIslandLevel = ether.currentIsland;
        if (currentIslandLevel < islands.Length)
        {
            islandMain.sprite = islands[currentIslandLevel];
        }
        return ether.progressOfCurrentIsland;
    }

    public void UpdateSpellsBar()
    {
        // deckAis is indexed by each model.selectedAIs position, so it needs at least as many
        // entries.
        for (int i = 0; i < model.selectedAIs.Length; i++)
        {
            deckAis[i].fillBar.fillAmount = model.selectedAIs[i].progressToNextLvl;
            deckAis[i].levelText.text = model.selectedAIs[i].currentLevel.ToString();
            deckAis[i].upgradeAvailableArrow.SetActive(model.selectedAIs[i].isCardUpgradeable());
            deckAis[i].amountOfCards.text = string.Format("{0}/{1}", model.selectedAIs[i].collectables.ToString(), model.selectedAIs[i].NextLevelCards.ToString());

            if (deckAis[i].avatarBG != null)
            {
                deckAis[i].avatarImage.sprite = GetEquipedCardImage(i);
            }
            // Any rarity not listed falls back to the common background.
            switch (model.selectedAIs[i].rarity)
            {
                case CardRarity.Uncommon:
                    deckAis[i].avatarBG.sprite = uncommonImageBG;
                    break;
                case CardRarity.Rare:
                    deckAis[i].avatarBG.sprite = rareImageBG;
                    break;
                case CardRarity.Legendary:
                    deckAis[i].avatarBG.sprite = legendaryImageBG;
                    break;
                default:
                    deckAis[i].avatarBG.sprite = commonImageBG;
                    break;
            }
        }
    }

    #endregion

    #region Character Selection Tutorial


    /// <summary>
    /// This overload locks one grid slot and turns off its button.
    /// </summary>
    public void TutorialLockAllAIs(int _index)
    {
        availableAis[_index].lockOverlay.gameObject.SetActive(true);
        availableAis[_index].unlockLevel.gameObject.SetActive(false);
        availableAis[_index].button.enabled = false;
    }

    /// <summary>
    /// With _allCards false, slot 0 and any card with id 0 stay open and every other slot is
    /// locked. With true, every slot is locked.
    /// </summary>
    public void TutorialLockAllAIs(bool _allCards)
    {
        for (int i = 0; i < model.availableAIs.Length; i++)
        {
            if (!_allCards)
            {
                if (model.availableAIs[i].id == 0 || i == 0)
                {
                    availableAis[i].lockOverlay.gameObject.SetActive(false);
                    availableAis[i].unlockLevel.gameObject.SetActive(false);
                }
                else
                {
                    availableAis[i].lockOverlay.gameObject.SetActive(true);
                    availableAis[i].unlockLevel.gameObject.SetActive(false);
                    availableAis[i].lockImage.gameObject.SetActive(false);
                    availableAis[i].button.enabled = false;
                }
            }
            else
            {
                availableAis[i].lockOverlay.gameObject.SetActive(true);
                availableAis[i].unlockLevel.gameObject.SetActive(false);
                availableAis[i].lockImage.gameObject.SetActive(false);
                availableAis[i].button.enabled = false;
            }
        }
    }
    #endregion

    #region inventoryManagement

    /// <summary>
    /// Each grid slot gets one of three states. A card is usable if it needs no unlock level, has
    /// copies, or is level 2 or more. A card whose level has been reached but that has no copies
    /// shows the overlay without a lock and stays clickable. Otherwise the slot shows the required
    /// level.
    /// </summary>
    public void UpdateAvailableAis()
    {
        for (int i = 0; i < model.availableAIs.Length; i++)
        {
            if (model.availableAIs[i].unlockLevel == 0 || model.availableAIs[i].collectables > 0 || model.availableAIs[i].currentLevel >= 2)
            {
                availableAis[i].lockOverlay.gameObject.SetActive(false);
                availableAis[i].unlockLevel.gameObject.SetActive(false);
                availableAis[i].amountOfCards.gameObject.SetActive(true);
                availableAis[i].button.enabled = true;
            }
            else
            {
                // For cards that still need unlocking, the player's level decides between the
                // no-lock overlay and the required-level label.
                if (model.playerLevel >= model.availableAIs[i].unlockLevel)
                {
                    availableAis[i].lockOverlay.gameObject.SetActive(true);
                    availableAis[i].lockImage.gameObject.SetActive(false);
                    availableAis[i].unlockLevel.gameObject.SetActive(false);
                    availableAis[i].amountOfCards.gameObject.SetActive(true);
                    availableAis[i].button.enabled = true;
                }
                else
                {
                    availableAis[i].lockOverlay.gameObject.SetActive(true);
                    availableAis[i].unlockLevel.gameObject.SetActive(true);
                    // The button is not changed in this branch, so it keeps its previous state.
                    availableAis[i].unlockLevel.text = string.Format("Level <color=#FF0000FF>{0}</color>", model.availableAIs[i].unlockLevel);
                    availableAis[i].amountOfCards.gameObject.SetActive(false);
                }
            }
            availableAis[i].upgradeArrow.SetActive(model.availableAIs[i].isCardUpgradeable());
            availableAis[i].newIcon.SetActive(model.availableAIs[i].GetCardNewStatus);

            Image toUpdateSprite = availableAis[i].Image;

            if (toUpdateSprite != null)
            {
                toUpdateSprite.sprite = GetAvailableCardImage(i);
            }

            TextMeshProUGUI toUpdateText = availableAis[i].levelText;

            // The level text is written only for level 1 and up, so a level-0 card keeps whatever
            // text the prefab has.
            if (toUpdateText != null && model.availableAIs[i].currentLevel > 0)
            {
                toUpdateText.text = string.Format("{0}", model.availableAIs[i].currentLevel.ToString());
            }

            toUpdateText = availableAis[i].amountOfCards;

            if (toUpdateText != null)
            {
                toUpdateText.text = string.Format("{0}/{1}", model.availableAIs[i].collectables.ToString(), model.availableAIs[i].NextLevelCards.ToString());
            }

            toUpdateSprite = availableAis[i].levelBar;
            if (toUpdateSprite != null)
            {
                toUpdateSprite.fillAmount = model.availableAIs[i].progressToNextLvl;
            }


            if (model.availableAIs[i].type == CardType.AI)
            {
                availableAis[i].cardType.sprite = unitIcon;
            }
            else
            {
                availableAis[i].cardType.sprite = spellIcon;
            }

            // Passed by ref so the helper can set the sprite on the slot's background field.
            SetRarityForCard(ref availableAis[i].background, model.availableAIs[i].rarity);

        }
    }

    private void SetRarityForCard(ref Image _background, CardRarity _rarity)
    {
        switch (_rarity)
        {
            case CardRarity.Uncommon:
                _background.sprite = uncommonImageBG;
                break;
            case CardRarity.Rare:
                _background.sprite = rareImageBG;
                break;
            case CardRarity.Legendary:
                _background.sprite = legendaryImageBG;
                break;
            default:
                _background.sprite = commonImageBG;
                break;
        }
    }

    /// <summary>
    /// Logs each card's id and copy count to the console.
    /// </summary>
    private void PrintAllCardsCollectables()
    {
        for (int i = 0; i < model.availableAIs.Length; i++)
        {
            Debug.LogFormat("cardID:{0} collectables:{1}", model.availableAIs[i].id, model.availableAIs[i].collectables);
        }
    }

    public void UpdateCharacterSelection()
    {
        // Selected characters 1 to 3 map to card slots 0 to 2. Any other value leaves every hero
        // unselected.
        switch (model.selectedCharacter)
        {
            case 1:
                SetCharacterAsSelected(0);
                break;
            case 2:
                SetCharacterAsSelected(1);
                break;
            case 3:
                SetCharacterAsSelected(2);
                break;
            default:
                SetAllCharactersAsUnselected();
                break;
        }
    }

    #endregion

    #region availableCards

    /// <summary>
    /// Draws four distinct database indices for unlocked cards. A draw is retried while it repeats
    /// an index already picked or hits a locked card. Random.Range with ints never returns the
    /// upper bound.
    /// </summary>
    private int[] GenerateRandomCardsForShop()
    {
        // A new roll gives every slot its full purchase count again.
        ResetPurchasedCards();
        List<int> _temp = new List<int>();

        for (int i = 0; i < 4; i++)
        {
            int randomNumber = UnityEngine.Random.Range(0, cardDB.Length);

            while (_temp.Contains(randomNumber) || !cardDB[randomNumber].IsCardUnlocked())
            {
                randomNumber = UnityEngine.Random.Range(0, cardDB.Length);
            }

            _temp.Add(randomNumber);
        }

        // The roll is saved so a later Start with load true shows the same four cards.
        ServiceLocator.SaveSystem.SetRandomCardsForShop(_temp.ToArray());

        return _temp.ToArray();
    }

    private void ResetPurchasedCards()
    {
        for (int i = 0; i < cardPurchased.Length; i++)
        {
            cardPurchased[i] = maxCardsForPurchase;
        }
    }

    public void GenerateCardsForShop(bool load)
    {
        // Purchase counts are loaded first. If a roll follows, GenerateRandomCardsForShop resets
        // them to full.
        cardPurchased = ServiceLocator.SaveSystem.GetPurchasedCards();

        CardData[] unitCards = new CardData[4];
        int[] cardsID = null;

        if (load)
        {
            Debug.Log("try to load shop cards");
            cardsID = ServiceLocator.SaveSystem.GetRandomCardsForShop();
            Debug.LogFormat("Number of loaded cards:{0}", cardsID.Length);
        }

        // A new roll happens when load is false, or when loading found no saved ids.
        if (!load || cardsID.Length == 0)
        {
            if (cardsID == null || cardsID.Length == 0)
            {
                Debug.Log("Generate Random shop cards");
                cardsID = GenerateRandomCardsForShop();
            }
        }

        if (cardsID.Length > 0)
        {
            // Fills exactly four slots, so cardsID and shopCards must hold at least four entries.
            for (int i = 0; i < unitCards.Length; i++)
            {
                unitCards[i] = cardDB[cardsID[i]];
                shopCards[i].avatarIcon.sprite = unitCards[i].cardPicture;
                shopCards[i].nameText.text = unitCards[i].name;
                shopCards[i].cardsText.text = string.Format("{0} / {1}", unitCards[i].collectables, unitCards[i].NextLevelCards);
                shopCards[i].fillbar.fillAmount = unitCards[i].progressToNextLvl;
                shopCards[i].coinText.text = cardDB.GetShopCostForCard(unitCards[i].id).ToString();
                // The database index stored on the button is what UpdateShopCard reads later to
                // refresh the slot.
                shopCards[i].button.cardIndex = cardsID[i];
                shopCards[i].cardRarity.text = unitCards[i].rarity.ToString();

                if (unitCards[i].type == CardType.Spell)
                {
                    shopCards[i].cardType.sprite = spellIcon;
                }
                else
                {
                    shopCards[i].cardType.sprite = unitIcon;
                }

                switch (unitCards[i].rarity)
                {
                    case CardRarity.Uncommon:
                        shopCards[i].Background.sprite = uncommonImageBG;
                        break;
                    case CardRarity.Rare:
                        shopCards[i].Background.sprite = rareImageBG;
                        break;
                    case CardRarity.Legendary:
                        shopCards[i].Background.sprite = legendaryImageBG;
                        break;
                    default:
                        shopCards[i].Background.sprite = commonImageBG;
                        break;
                }

            }
            UpdateAvailableCards();
        }
    }

    public void UpdateAvailableCards()
    {
        for (int i = 0; i < shopCards.Length; i++)
        {
            // A slot is buyable only while its remaining count is from 1 to maxCardsForPurchase.
            // Otherwise it shows sold out, goes to alpha 33 of 255, and stops taking input.
            if (cardPurchased[i] > 0 && cardPurchased[i] <= maxCardsForPurchase)
            {
                shopCards[i].soldOutOverlay.SetActive(false);
                shopCards[i].button.button.interactable = true;
                Color32 currentcolor = shopCards[i].button.buttonAlpha.color;
                currentcolor.a = 255;
                shopCards[i].button.buttonAlpha.color = currentcolor;
            }
            else
            {
                shopCards[i].soldOutOverlay.SetActive(true);
                Color32 currentcolor = shopCards[i].button.buttonAlpha.color;
                currentcolor.a = 33;
                shopCards[i].button.buttonAlpha.color = currentcolor;
                shopCards[i].button.button.interactable = false;

            }
        }
        // The purchase counts are saved on every call, including each redraw.
        ServiceLocator.SaveSystem.SetPurchasedCards(cardPurchased);
    }

    /// <summary>
    /// Refreshes each shop slot from the database entry stored on its button. The price turns red
    /// when the player cannot afford it.
    /// </summary>
    public void UpdateShopCard()
    {
        for (int i = 0; i < shopCards.Length; i++)
        {
            int index = shopCards[i].button.cardIndex;
            shopCards[i].nameText.text = cardDB[index].name;
            shopCards[i].avatarIcon.sprite = cardDB[index].cardPicture;
            shopCards[i].cardsText.text = string.Format("{0} / {1}", cardDB[index].collectables, cardDB[index].NextLevelCards);
            shopCards[i].fillbar.fillAmount = cardDB[index].progressToNextLvl;
            if (model.playerCoins < cardDB.GetShopCostForCard(index))
            {
                shopCards[i].coinText.color = Color.red;
            }
            else
            {
                shopCards[i].coinText.color = Color.white;
            }
        }
        UpdateAvailableCards();
    }

    #endregion availableCards

    #region PopUps

    /// <summary>
    /// Fills the upgrade info panel from either the deck or the inventory card at index. The
    /// upgrade button is given the card id, the source and the index for its click.
    /// </summary>
    public void UpdateInfoPanel(int index, bool inDeck)
    {
        swapIndex = index;
        upgradeBTN.gameObject.SetActive(true);

        CardData _tempCardData;

        if (inDeck)
        {
            _tempCardData = model.selectedAIs[index];
            upgradeBTN.SetIndex(_tempCardData.id, inDeck, index);
        }
        else
        {
            _tempCardData = model.availableAIs[index];
            upgradeBTN.SetIndex(_tempCardData.id, inDeck, index);
        }

        coinCostText.text = _tempCardData.NextLevelCoins.ToString();
        if (model.playerCoins < _tempCardData.NextLevelCoins)
        {
            // The cost is shown in red when the player has fewer coins than the next level costs.
            coinCostText.color = new Color32(255, 0, 0, 255);
        }
        else
        {
            coinCostText.color = new Color32(255, 255, 255, 255);
        }
        Image toUpdateSprite = infoPanelIcon;

        if (toUpdateSprite != null)
        {
            toUpdateSprite.sprite = _tempCardData.cardPicture;
        }

        TextMeshProUGUI toUpdateText = infoPanelType;
        TextMeshProUGUI toUpdateText2 = infoPanelTitle;

        // The type and title are written only when both labels exist and the card has a name.
        if (toUpdateText != null && _tempCardData.name != null && toUpdateText2 != null)
        {
            toUpdateText.text = string.Format("<color=#ffff00ff>Type: </color>{0} <color=#ffff00ff>Lvl:</color> {1}", _tempCardData.type.ToString(), _tempCardData.currentLevel.ToString());
            toUpdateText2.text = string.Format("{0}", _tempCardData.name);
        }

        panelProgressBar.fillAmount = _tempCardData.progressToNextLvl;
        panelProgressBarText.text = string.Format("{0} / {1}", _tempCardData.collectables, _tempCardData.NextLevelCards);

        if (_tempCardData.type == CardType.AI)
        {
            UnitCardData _tempUnitCard = _tempCardData as UnitCardData;

            // The result of the cast is replaced by the level calculator's unit data for this card
            // id. The stats shown come from that data, not from the card object.
            _tempUnitCard = levelCalculator.GetUnitCardForSpecificLevel(_tempCardData.id, -1, false, false);

            infoPanelLeftText.text = "Hp\nRange\nFire Rate";
            infoPanelRightText.text = "Damage\nArmor\nSpeed";
            infoPanelLeftValues.text = string.Format("{0}\n{1}\n{2}", _tempUnitCard.stats.maxHp.ToString(), _tempUnitCard.stats.rangeOfAttack.ToString(), _tempUnitCard.stats.fireRate.ToString());
            infoPanelRightValues.text = string.Format("{0}\n{1}\n{2}", _tempUnitCard.stats.baseStr.ToString(), _tempUnitCard.stats.armour.ToString(), _tempUnitCard.stats.speed.ToString());
        }
        else
        {
            SpellCardData _tempSpellData = _tempCardData as SpellCardData;
            infoPanelLeftText.text = "Duration\nCoolDown\nPower";
            infoPanelRightText.text = string.Empty;
            // The spell arrays are indexed by level minus one, so a level-1 spell shows element 0.
            infoPanelLeftValues.text = string.Format("{0}\n{1}\n{2}", _tempSpellData.stepsOfDuration[_tempCardData.currentLevel - 1], _tempSpellData.stepsOfCoolDown[_tempCardData.currentLevel - 1], _tempSpellData.power[_tempCardData.currentLevel - 1]);
            infoPanelRightValues.text = string.Empty;
        }

        rarityTextPopUp.text = _tempCardData.rarity.ToString();
        toUpdateText = infoPanelDescription;
        if (toUpdateText != null && _tempCardData.description != null)
        {
            toUpdateText.text = _tempCardData.description;
        }

    }

    /// <summary>
    /// Fills the inventory pop-up. Deck cards hide the use button and the lock. Inventory cards get
    /// the same three lock states as the grid, and their new flag is cleared.
    /// </summary>
    public void UpdateInfoPanelForAis(int index, bool inDeck)
    {

        CardData _tempCardData;

        if (inDeck)
        {
            cardPopUp.useButton.gameObject.SetActive(false);
            _tempCardData = model.selectedAIs[index];
            cardPopUp.lockedOverlay.SetActive(false);
            cardPopUp.card.newIcon.SetActive(false);
        }
        else
        {
            cardPopUp.useButton.gameObject.SetActive(true);
            _tempCardData = model.availableAIs[index];
            // The new icon is shown with the old value before the flag is cleared. The redraw then
            // hides the grid's new icon on the next Update.
            cardPopUp.card.newIcon.SetActive(_tempCardData.GetCardNewStatus);
            _tempCardData.GetCardNewStatus = false;
            model.redraw = true;
            // Uses the same usable test as UpdateAvailableAis, so the pop-up and the grid agree on
            // whether a card is locked.
            if (_tempCardData.unlockLevel == 0 || _tempCardData.collectables > 0 || _tempCardData.currentLevel >= 2)
            {
                cardPopUp.useButton.gameObject.GetComponent<Button>().interactable = true;
                cardPopUp.lockedOverlay.SetActive(false);

            }
            else
            {
                if (model.playerLevel >= _tempCardData.unlockLevel)
                {
                    cardPopUp.useButton.gameObject.GetComponent<Button>().interactable = false;
                    cardPopUp.lockedOverlay.SetActive(true);
                    cardPopUp.lockText.gameObject.SetActive(false);
                    cardPopUp.card.lockImage.gameObject.SetActive(false);
                }
                else
                {
                    cardPopUp.useButton.gameObject.GetComponent<Button>().interactable = false;
                    cardPopUp.lockedOverlay.SetActive(true);
                    cardPopUp.lockText.text = string.Format("Unlocks at level <color=#FF0000FF>{0}</color>", model.availableAIs[index].unlockLevel.ToString());
                }
            }

        }

        cardPopUp.gameObject.SetActive(true);
        swapIndex = index;
        cardPopUp.useButton.index = index;
        // Only makes the upgrade button clickable. The cost and text colours below show whether
        // coins and copies are enough.
        if (_tempCardData.currentLevel > 0 || _tempCardData.collectables > 1)
        {
            cardPopUp.upgradeButton.SetInteractable(true);
        }
        else
        {
            cardPopUp.upgradeButton.SetInteractable(false);
        }
        cardPopUp.upgradeButton.SetIndex(_tempCardData.id, inDeck, index);
        cardPopUp.costText.text = _tempCardData.NextLevelCoins.ToString();

        // Red cost and grey text appear when either the coins or the copies fall short of the next
        // level.
        if (model.playerCoins < _tempCardData.NextLevelCoins || _tempCardData.collectables < _tempCardData.NextLevelCards)
        {
            cardPopUp.costText.color = Color.red;
            cardPopUp.upgradeText.color = Color.gray;
        }
        else
        {
            cardPopUp.costText.color = Color.white;
            cardPopUp.upgradeText.color = Color.white;
        }
        SetRarityForCard(ref cardPopUp.card.background, _tempCardData.rarity);
        Image itemSprite = cardPopUp.card.Image;

        if (itemSprite != null)
        {
            itemSprite.sprite = _tempCardData.cardPicture;

        }
        cardPopUp.card.upgradeArrow.SetActive(_tempCardData.isCardUpgradeable());
        TextMeshProUGUI itemText = cardPopUp.nameText;
        TextMeshProUGUI itemText2 = cardPopUp.typeText;
        cardPopUp.infoPopUp.nameText.text = _tempCardData.name;
        cardPopUp.infoPopUp.cardImage.sprite = _tempCardData.cardPicture;
        SetRarityForCard(ref cardPopUp.infoPopUp.cardBG, _tempCardData.rarity);
        if (itemText2 != null && _tempCardData.name != null && itemText != null)
        {
            itemText.text = _tempCardData.name;
            if (_tempCardData.type == CardType.AI)
            {
                itemText2.text = "Unit";
            }

            else
            {
                itemText2.text = "Spell";
            }


        }

        cardPopUp.card.levelText.text = _tempCardData.currentLevel.ToString();
        cardPopUp.card.levelBar.fillAmount = _tempCardData.progressToNextLvl;
        cardPopUp.card.amountOfCards.text = string.Format("{0} / {1}", _tempCardData.collectables, _tempCardData.NextLevelCards);

        if (_tempCardData.type == CardType.AI)
        {
            cardPopUp.statsText.text = "Hp\nRange\nDamage\nSpeed";
            cardPopUp.card.cardType.sprite = unitIcon;
            UnitCardData _tempUnitCard = _tempCardData as UnitCardData;
            _tempUnitCard = levelCalculator.GetUnitCardForSpecificLevel(_tempCardData.id, -1, false, false);

            // The unit stats are multiplied by 120 for display, as on the hero cards.
            cardPopUp.statsTextValues.text = string.Format("{0}\n{1}\n{2}\n{3}",
                (120 * _tempUnitCard.stats.maxHp).ToString(),
                (120 * _tempUnitCard.stats.rangeOfAttack).ToString(),
                (120 * _tempUnitCard.stats.baseStr).ToString(),
                 (120 * _tempUnitCard.stats.speed).ToString());

            // Unit types not listed leave the label unchanged.
            switch (_tempUnitCard.stats.type)
            {
                case EnemyType.MeleeAi:
                    cardPopUp.rangedText.text = "Melee";
                    break;
                case EnemyType.RangeAi:
                    cardPopUp.rangedText.text = "Range";
                    break;
                case EnemyType.TankAi:
                    cardPopUp.rangedText.text = "Tank";
                    break;
            }
        }
        else
        {
            SpellCardData _tempSpellData = _tempCardData as SpellCardData;
            cardPopUp.card.cardType.sprite = spellIcon;
            cardPopUp.rangedText.text = "-";
            cardPopUp.statsText.text = "Duration\nCoolDown\nPower";
            // The same currentLevel − 1 indexing as in the info panel; a level 0 spell shows the
            // first step.
            int spellStep = Mathf.Max(_tempCardData.currentLevel - 1, 0);
            cardPopUp.statsTextValues.text = string.Format("{0}\n{1}\n{2}", _tempSpellData.stepsOfDuration[spellStep], _tempSpellData.stepsOfCoolDown[spellStep], _tempSpellData.power[spellStep]);
        }

        cardPopUp.rarityText.text = _tempCardData.rarity.ToString();
        itemText = cardPopUp.infoPopUp.descriptionText;

        if (itemText != null && _tempCardData.description != null)
        {
            itemText.text = _tempCardData.description;
        }
    }

    /// <summary>
    /// Shows or hides the upgrade info panel.
    /// </summary>
    public void activateInfoPanel(bool status)
    {
        infoPanel.SetActive(status);
    }

    /// <summary>
    /// Shows or hides the inventory card pop-up.
    /// </summary>
    public void ActivateNewInfoPanel(bool status)
    {
        cardPopUp.gameObject.SetActive(status);
    }

    private Sprite GetEquipedCardImage(int index)
    {
        return model.selectedAIs[index].cardPicture;
    }

    private Sprite GetAvailableCardImage(int index)
    {
        return model.availableAIs[index].cardPicture;
    }

    #endregion

    #region swap Behaviour

    /// <summary>
    /// Enters swap mode for inventory card index. It fills the select-mode header, puts every deck
    /// slot into select mode, and shakes the slots whose card type matches, since those are the
    /// swap targets.
    /// </summary>
    public void SelectModePanel(int index)
    {
        DisableErrorLimitHero();
        selectModeTitle.SetActive(true);
        selectModeLevel.text = model.availableAIs[index].currentLevel.ToString();
        selectModeIcon.sprite = GetAvailableCardImage(index);
        SetRarityForCard(ref selectModeBG, model.availableAIs[index].rarity);
        selectModeName.text = model.availableAIs[index].name;
        swapIndex = index;
        if (model.availableAIs[index].type == CardType.AI)
        {
            selectModeType.sprite = unitIcon;
        }
        else
        {
            selectModeType.sprite = spellIcon;
        }

        for (int i = 0; i < deckAis.Length; i++)
        {
            deckAis[i].buttonScript.onSelectMode = true;
            if (model.selectedAIs[i].type == model.availableAIs[swapIndex].type)
            {
                deckAis[i].animator.SetBool("shake", true);
            }
        }
    }

    /// <summary>
    /// Leaves swap mode. It hides the header and pop-up, takes every deck slot out of select mode,
    /// and stops all shaking.
    /// </summary>
    public void DisableSelectedMode()
    {
        selectModeTitle.SetActive(false);
        cardPopUp.gameObject.SetActive(false);

        for (int i = 0; i < deckAis.Length; i++)
        {
            deckAis[i].buttonScript.onSelectMode = false;
            deckAis[i].animator.SetBool("shake", false);
        }
    }

    /// <summary>
    /// Hides the error-limit message. SelectModePanel calls it so each new selection starts without
    /// the error.
    /// </summary>
    public void DisableErrorLimitHero()
    {
        errorLimit.SetActive(false);
    }

    public void EnableErrorLimitHero()
    {
        errorLimit.SetActive(true);
    }


    #endregion

    #region InventoryManagement
    /// <summary>
    /// Spawns one inventory card per model entry and replaces the availableAis array, so grid
    /// indices match model.availableAIs.
    /// </summary>
    private void InitializeAvailableAIs()
    {
        availableAis = new AvailableUICardReferences[model.availableAIs.Length];
        for (int i = 0; i < model.availableAIs.Length; i++)
        {
            GameObject Availiable_go = Instantiate(availableAIs_CardPrefab);
            Availiable_go.transform.SetParent(availableAIs_group.transform);
            // SetParent keeps the world scale by default, so the local scale is reset to one to
            // match the layout group.
            Availiable_go.transform.localScale = Vector3.one;
            Availiable_go.name = "Available UI Card (" + i + ")";

            availableAis[i] = Availiable_go.GetComponent<AvailableUICardReferences>();
        }
    }

    #endregion

    #region PaginationBG

    /// <summary>
    /// Sets the up flag first so PaginationBGManager will not start another rise. Lerp clamps t, so
    /// the last frame's overshoot lands exactly on the up position.
    /// </summary>
    IEnumerator PaginationBGUP()
    {
        float timer = 0;

        paginationIsUp = true;
        while (timer < paginationBgAnimationTime)
        {
            timer += Time.deltaTime;
            paginationBG.anchoredPosition = Vector2.Lerp(paginationBgPositionDown, paginationBgPositionUp, timer / paginationBgAnimationTime);
            yield return null;
        }
    }

    /// <summary>
    /// The flag is cleared only after the slide ends, so a call partway down does not start another
    /// descent.
    /// </summary>
    IEnumerator PaginationBGDown()
    {
        float timer = 0;

        while (timer < paginationBgAnimationTime)
        {
            timer += Time.deltaTime;
            paginationBG.anchoredPosition = Vector2.Lerp(paginationBgPositionUp, paginationBgPositionDown, timer / paginationBgAnimationTime);
            yield return null;
        }
        paginationIsUp = false;
    }

    /// <summary>
    /// The pagination bar is raised on the Map and HeroSelection screens and lowered on every other
    /// screen. Nothing happens if the bar is already in place.
    /// </summary>
    public void PaginationBGManager()
    {
        if (currentActivePage == MainMenuScreens.Map || currentActivePage == MainMenuScreens.HeroSelection)
        {
            if (!paginationIsUp)
            {
                StartCoroutine(PaginationBGUP());
            }
        }
        else
        {
            if (paginationIsUp)
            {
                StartCoroutine(PaginationBGDown());
            }
        }
    }



    #endregion

    #region MainProgrssBar
    /// <summary>
    /// Linear remap: the value's fraction of the old range is applied to the new range. Example:
    /// Remap(0, 100, 15, 88, 100) returns 88.
    /// </summary>
    float Remap(float OldMin, float OldMax, float NewMin, float NewMax, float OldValue)
    {
        float OldRange = (OldMax - OldMin);
        float NewRange = (NewMax - NewMin);
        float NewValue = (((OldValue - OldMin) * NewRange) / OldRange) + NewMin;
        return NewValue;
    }
    #endregion

    public void GoToScreen(MainMenuScreens _screenToGo)
    {
        // Leaving for a screen other than Map or HeroSelection closes both card pop-ups and ends
        // swap mode.
        if (_screenToGo != MainMenuScreens.HeroSelection && _screenToGo != MainMenuScreens.Map)
        {
            if (cardPopUp.gameObject.activeSelf)
            {
                cardPopUp.gameObject.SetActive(false);
            }
            if (cardStoryPopUp.activeSelf)
            {
                cardStoryPopUp.SetActive(false);
            }
            DisableSelectedMode();
        }


        // Activates only the target screen and records it as the current page. Every other screen
        // is turned off.
        for (int i = 0; i < screens.Length; i++)
        {
            if (i == (int)_screenToGo)
            {
                screens[(int)_screenToGo].SetActive(true);
                currentActivePage = _screenToGo;

                // Only the first pagesArrows.Length screens have an arrow and a tab button to
                // colour.
                if ((int)_screenToGo < pagesArrows.Length)
                {
                    pagesArrows[i].SetActive(true);
                    pagesArrows[i].transform.GetChild(0).GetComponent<Image>().color = selectedScreenButton;
                    screensButtons[i].color = selectedScreenButton;
                }
            }
            else
            {
                screens[i].SetActive(false);

                if (i < pagesArrows.Length)
                {
                    pagesArrows[i].SetActive(false);
                    pagesArrows[i].transform.GetChild(0).GetComponent<Image>().color = unselectedScreenButton;
                    screensButtons[i].color = unselectedScreenButton;
                }
            }
        }
        // Runs after currentActivePage is updated, so the bar follows the new screen.
        PaginationBGManager();
    }

    /// <summary>
    /// Hides every screen except index 2, along with their arrows. Start calls this after its
    /// two-frame wait.
    /// </summary>
    private void HideUnusedScreens()
    {
        for (int i = 0; i < screens.Length; i++)
        {
            if (i != 2)
            {
                screens[i].SetActive(false);

                if (i < pagesArrows.Length)
                {
                    pagesArrows[i].SetActive(false);
                }
            }
        }
    }


    /// <summary>
    /// Ends select mode on every deck slot and makes each slot's button and HUD component usable
    /// again.
    /// </summary>
    public void AllowDeckToBeUsable()
    {
        for (int i = 0; i < deckAis.Length; i++)
        {
            deckAis[i].buttonScript.onSelectMode = false;
            deckAis[i].GetComponent<Button>().interactable = true;
            deckAis[i].GetComponent<HudMainMenuComponent>().enabled = true;
        }
    }

    /// <summary>
    /// Must be called before Start runs. Start and Update dereference the model without a null
    /// check.
    /// </summary>
    public override void SetHudMainMenuModel(IHudMainMenu hudMainMenuModel)
    {
        this.model = hudMainMenuModel;
    }


    /// <summary>
    /// Counts consecutive days from a saved local timestamp. Under 24 hours since it, nothing
    /// changes. From 24 to 48 hours, the count rises by one and the timestamp moves to now. Longer
    /// gaps, or no saved key, set the count back to 1. Example: a last stamp 30 hours old with
    /// count 3 gives 4.
    /// </summary>
    void CheckRetention()
    {

        if (ZPlayerPrefs.HasKey(retentionKey))
        {


            // The current time is the fallback if the string is missing. The saved string is
            // parsed with DateTime.Parse in the current culture.
            string lastDateString = ZPlayerPrefs.GetString(retentionKey, System.DateTime.Now.ToString());

            lastDate = System.DateTime.Parse(lastDateString).Ticks;
            long dayTimeSpanTicks = System.TimeSpan.TicksPerDay;
            long currentDate = System.DateTime.Now.Ticks;
            long totalTimeSpan = currentDate - lastDate;

            if (totalTimeSpan < dayTimeSpanTicks)
            {
                Debug.Log("It havent passed one day yet");
            }
            else if (totalTimeSpan > dayTimeSpanTicks && totalTimeSpan < (dayTimeSpanTicks * 2))
            {
                daysInARow = ZPlayerPrefs.GetInt(retentionCountKey, 0, true);
                daysInARow++;
                Debug.Log("You have been playing " + daysInARow + " days in a row");
                ZPlayerPrefs.SetString(retentionKey, System.DateTime.Now.ToString());
                ZPlayerPrefs.SetInt(retentionCountKey, daysInARow);

                // Each count change is sent to analytics under the timestamp key name, with the
                // day count as the "days" value.
                ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<int>(retentionKey, "days",daysInARow);

            }
            else
            {

                daysInARow = 1;
                Debug.Log("Days have been reseted");
                ZPlayerPrefs.SetString(retentionKey, System.DateTime.Now.ToString());
                ZPlayerPrefs.SetInt(retentionCountKey, daysInARow);
                ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<int>(retentionKey,"days" ,daysInARow);
            }
        }
        else
        {
            // No saved timestamp means a first run, so the count starts at one and the current
            // time is saved.
            daysInARow = 1;
            ZPlayerPrefs.SetString(retentionKey, System.DateTime.Now.ToString());
            ZPlayerPrefs.SetInt(retentionCountKey, daysInARow);
            ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<int>(retentionKey, "days", daysInARow);
            Debug.Log("First day playing");
        }
    }
}
