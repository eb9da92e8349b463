/*
 * Builds the V2 main menu in code. Static helpers create GameObjects, add components, then set
 * their fields and button listeners, and MainMenuSetup.Child does all the parenting. Build runs
 * Services first, then makes the manager object with its model and view, the top bar, and the five
 * scrolling pages with their navigation buttons, then fills pages by index in pageNames order and
 * adds settings and the chest opening screen. TopBar, Shop, Inventory and Heroes all write the
 * view's (HudMainMenuOutputV2) fields and hand it to the buttons they make. Objects that other
 * code instantiates come from Prefab, which builds and registers one only when Resources has none,
 * and Label makes TextMeshPro text while Text makes legacy UI Text.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Player
{
    // The V2 main menu, as its classes join it: MainMenuV2 + HudMainMenuInspectorV2 + HudMainMenuOutputV2 on "MainMenuManager",
    // the pages under "Horizontal Scroll Snap" (Shop, Inventory, Main, Map, Hero Selection; GoToSpecificScreen buttons),
    // heroes, deck belt, inventory grid with its card pop-up, shop, chest slots, free/quest chests, chest opening screen,
    // daily quest, settings, rate-us, ads, analytics and the audio/ad services.
    public static class MainMenuV2Setup
    {
        /// <summary>
        /// Order matters: index i becomes both hud.screens[i] and the enum value (MainMenuScreens)i
        /// on that page's button, so this order must follow the MainMenuScreens numbering, and
        /// Build reaches pages by these indexes.
        /// </summary>
        static readonly string[] pageNames = { "Shop", "Inventory", "Main", "Map", "Hero Selection" };

        public static void Build()
        {
            // Runs before the menu objects exist, so the services, analytics and quest manager are
            // in the scene first.
            Services();
            GameObject manager = new GameObject("MainMenuManager");
            // Start order: the model (it loads the cards), the view (it makes the inventory grid), then MainMenuV2, whose
            // second binding pass hands the model to the grid's buttons.
            HudMainMenuInspectorV2 model = manager.AddComponent<HudMainMenuInspectorV2>();
            HudMainMenuOutputV2 hud = manager.AddComponent<HudMainMenuOutputV2>();
            manager.AddComponent<MainMenuV2>();
            model.hudOutput = hud;
            // Loaded by name from a Resources folder; a missing asset leaves the field null.
            hud.playerLevelingScriptableObject = Resources.Load<PlayerLeveling>("PlayerLeveling");

            GameObject canvas = new GameObject("Main Menu Canvas");
            TopBar(canvas, hud);
            GameObject pages = MainMenuSetup.Child(canvas, "Horizontal Scroll Snap");
            pages.AddComponent<HorizontalScrollSnap>();
            // All three arrays are sized from pageNames, so adding a name adds a screen, a button
            // and an arrow together.
            hud.screens = new GameObject[pageNames.Length];
            hud.screensButtons = new Image[pageNames.Length];
            hud.pagesArrows = new GameObject[pageNames.Length];
            GameObject pageButtons = MainMenuSetup.Child(canvas, "Pages");
            // For each page: its screen goes under the scroll snap, its button and arrow go under
            // "Pages", and the arrow gets an "Arrow" child with an Image.
            for (int i = 0; i < pageNames.Length; i++)
            {
                hud.screens[i] = MainMenuSetup.Child(pages, pageNames[i]);
                // Button here is this class's helper, so the label is TextMeshPro; the
                // GoToSpecificScreen sits on the same object as the Button and Image.
                GoToSpecificScreen go = Button(pageButtons, pageNames[i] + " Page", pageNames[i]).gameObject.AddComponent<GoToSpecificScreen>();
                go.thisScreen = (MainMenuScreens)i;
                go.screenManageR = hud;
                // GoToScreen fires only through this listener; adding the component alone wires no
                // click.
                go.GetComponent<Button>().onClick.AddListener(go.GoToScreen);
                // This is the Image the Button helper added to the same object, the one the view
                // uses for that page's button.
                hud.screensButtons[i] = go.GetComponent<Image>();
                hud.pagesArrows[i] = MainMenuSetup.Child(pageButtons, pageNames[i] + " Arrow");
                MainMenuSetup.Child(hud.pagesArrows[i], "Arrow").AddComponent<Image>();
            }
            // Fixes the page the view starts on; which screen index that is depends on the enum's
            // numbering.
            hud.currentActivePage = MainMenuScreens.GoToBattle;

            // Content by index: 0 Shop, 1 Inventory, 2 Main (chests), 4 Hero Selection; nothing
            // here adds content to index 3, Map.
            Shop(hud.screens[0], hud, model);
            Inventory(hud.screens[1], hud);
            Chests(hud.screens[2]);
            Heroes(hud.screens[4], hud);
            // Settings and its open button go on the canvas, outside the scrolling pages, so they
            // are reachable from any page.
            Settings(canvas);
            ChestOpening();
        }

        // The service prefabs the scene makes sure of (audio with its playlists, ads), the analytics objects and the quest manager.
        static void Services()
        {
            GameObject services = new GameObject("Services");
            EnsureSceneHasService ensure = services.AddComponent<EnsureSceneHasService>();
            // Each entry pairs a service name with prefabs from Prefab. The audio one is built by
            // AudioManager, the ad one by a lambda that adds AdvertisingManager when it makes the
            // object.
            ensure.entries = new[]
            {
                new EnsureSceneHasService.Entry { serviceName = "AudioManager", prefabs = new[] { Prefab("MainMenu/AudioManager", AudioManager) } },
                new EnsureSceneHasService.Entry { serviceName = "AdManager", prefabs = new[] { Prefab("MainMenu/AdManager", () => new GameObject("AdManager", typeof(AdvertisingManager))) } }
            };
            // False: this scene adds only the analytic component, with no first-scene
            // initialization or A/B test object.
            FirstScreenAnalytics<NewUserMenuAnalytic>(false);
            new GameObject("QuestManager").AddComponent<QuestManager>();
            // RateUs(null) makes a root object for the prefab, apart from the one Settings parents
            // under its pop-up.
            new GameObject("MainMenuWatchLoseAd").AddComponent<MainMenuWatchLoseAd>().rateUsPrefab = Prefab("MainMenu/RateUs", () => RateUs(null));
        }

        // A first-run screen's analytic; the first scene also starts DeltaDNA and asks it for the skip-tutorial A/B test,
        // which keeps itself across scenes.
        public static void FirstScreenAnalytics<T>(bool firstScene) where T : MonoBehaviour
        {
            GameObject analytics = new GameObject("Analytics");
            analytics.AddComponent<T>();
            // Both extra objects are added only for the first scene; other callers get the bare
            // analytic.
            if (firstScene)
            {
                analytics.AddComponent<DeltaDNAInitialization>();
                new GameObject("ABTest_SkipTutorial").AddComponent<ABTest_SkipTutorial>();
            }
        }

        static void TopBar(GameObject canvas, HudMainMenuOutputV2 hud)
        {
            GameObject bar = MainMenuSetup.Child(canvas, "Top Bar");
            // Top bar labels start empty; the view fills them.
            hud.playerName = Label(bar, "Player Name", "");
            hud.playerLevel = Label(bar, "Player Level", "");
            hud.coins = Label(bar, "Coins", "");
            hud.ether = Label(bar, "Ether", "");
            hud.medals = Label(bar, "Medals", "");
            hud.islandMain = MainMenuSetup.Child(bar, "Island").AddComponent<Image>();
            hud.islands = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
            // One container with three reward animations, each inactive from Animated and each
            // with an "Amount" label the view writes.
            hud.currenciesPrefab = MainMenuSetup.Child(bar, "Currency Rewards").AddComponent<AddingCurrencyAnimationReferences>();
            hud.currenciesPrefab.coinCurrencyAnimation = Animated(hud.currenciesPrefab.gameObject, "Coins Reward");
            hud.currenciesPrefab.etherCurrencyAnimation = Animated(hud.currenciesPrefab.gameObject, "Ether Reward");
            hud.currenciesPrefab.medalCurrencyAnimation = Animated(hud.currenciesPrefab.gameObject, "Medals Reward");
            hud.currenciesPrefab.coinText = Label(hud.currenciesPrefab.coinCurrencyAnimation, "Amount", "");
            hud.currenciesPrefab.etherText = Label(hud.currenciesPrefab.etherCurrencyAnimation, "Amount", "");
            hud.currenciesPrefab.medalText = Label(hud.currenciesPrefab.medalCurrencyAnimation, "Amount", "");
        }

        // Four card offers with their timer, coins for medals (CoinsPerMedalsData), chests for medals, an ad for coins.
        static void Shop(GameObject page, HudMainMenuOutputV2 hud, HudMainMenuInspectorV2 model)
        {
            hud.cardTimer = Label(page, "Shop Timer", "");
            // Four offers: button i has index i and sits in shopCards[i], so buy index and card
            // reference match.
            hud.shopCards = new UnitShopCardReferencesV2[4];
            for (int i = 0; i < 4; i++)
            {
                UnitShopCardReferencesV2 card = MainMenuSetup.Child(page, "Shop Card " + (i + 1)).AddComponent<UnitShopCardReferencesV2>();
                card.nameText = Label(card.gameObject, "Name", "");
                card.cardsText = Label(card.gameObject, "Cards", "");
                card.coinText = Label(card.gameObject, "Price", "");
                card.soldOutOverlay = MainMenuSetup.Child(card.gameObject, "Sold Out");
                Label(card.soldOutOverlay, "Text", "Sold out");
                // The Button helper already added the Image, so buttonAlpha is that Image.
                card.button = Button(card.gameObject, "Buy Card " + (i + 1), "Buy").gameObject.AddComponent<HudShopButtonV2>();
                card.button.index = i;
                card.button.hud = hud;
                card.button.buttonAlpha = card.button.GetComponent<Image>();
                hud.shopCards[i] = card;
            }
            // One inactive notice, shared by every coin and chest purchase button on this page.
            GameObject noMedals = Popup(page, "Not Enough Medals", "You don't have enough medals");
            // The asset must exist: the loop below reads coinsData.transactions directly, so a
            // null load throws there.
            CoinsPerMedalsData coinsData = Resources.Load<CoinsPerMedalsData>("CoinsPerMedalsData");
            // The bought coins fly to the counter at the end of the feedback's animation, which also ends the notice: here a
            // tap on the feedback.
            Button feedback = Button(page, "Buy Feedback", "");
            feedback.onClick.AddListener(() =>
            {
                // The feedback's static instance is checked first, so a tap before any feedback
                // was instantiated does nothing.
                if (BuyCurrenciesFeedbackManager.instantiatedPrefab != null)
                {
                    BuyCurrenciesFeedbackManager.instantiatedPrefab.ShowAnimationToCurrencies();
                    // Only AnimationsContainer is hidden; the "Coins To Currency" and "Medals To
                    // Currency" objects sit beside it under the root, so this line leaves them
                    // alone.
                    BuyCurrenciesFeedbackManager.instantiatedPrefab.AnimationsContainer.SetActive(false);
                }
            });
            BuyCurrenciesFeedbackManager feedbackManager = feedback.gameObject.AddComponent<BuyCurrenciesFeedbackManager>();
            // The tier count is the transaction count: with 3 transactions the built feedback gets
            // "Coins Tier 1" to "3" and "Medals Tier 1" to "3", one per coin button below. A
            // prefab found in Resources is used as it is, and must already carry
            // BuyCoinsReferences.
            feedbackManager.prefabToInstantiate = Prefab("MainMenu/BuyCoins", () => BuyCoinsFeedback(coinsData.transactions.Length)).GetComponent<BuyCoinsReferences>();
            // Button i sells transactions[i] by its transactionId; empty labels mean no "Text"
            // child, only the Coins and Medals labels.
            for (int i = 0; i < coinsData.transactions.Length; i++)
            {
                BuyCoinsWithMedals buy = Button(page, "Buy Coins " + (i + 1), "").gameObject.AddComponent<BuyCoinsWithMedals>();
                buy.transactionId = coinsData.transactions[i].transactionId;
                buy.transactionsData = coinsData;
                buy.coinsToGive = Label(buy.gameObject, "Coins", "");
                buy.medalsToAsk = Label(buy.gameObject, "Medals", "");
                buy.noEnoughMedalsPopUp = noMedals;
                buy.currenciesFeedback = feedbackManager;
                buy.GetComponent<Button>().onClick.AddListener(buy.OnBuyCoinsWithMedalsPressed);
            }
            // Two chest buttons: enum arithmetic gives Tier_1 for i = 0 and the next ChestRarity
            // value after it for i = 1.
            for (int i = 0; i < 2; i++)
            {
                BuyBoxWithMedals buy = Button(page, "Buy Chest " + (i + 1), "").gameObject.AddComponent<BuyBoxWithMedals>();
                buy.chestToGive = ChestRarity.Tier_1 + i;
                buy.titleName = Label(buy.gameObject, "Name", "");
                buy.medalsToAsk = Label(buy.gameObject, "Medals", "");
                buy.noEnoughMedalsPopUp = noMedals;
                buy.chests = new ChestRelatedGameObjects[0];
                buy.GetComponent<Button>().onClick.AddListener(buy.OnBuyChestWithMedalsPressed);
            }
            // The medal packs show their sizes only: nothing in the game sells them.
            PurchaseManager packs = MainMenuSetup.Child(page, "Medal Packs").AddComponent<PurchaseManager>();
            // Pack i (1 to 4 below) reads medalsForPack i, so these four sizes go with "Medal Pack
            // 1" to "4" in order.
            packs.medalsForPack1 = 100;
            packs.medalsForPack2 = 550;
            packs.medalsForPack3 = 1200;
            packs.medalsForPack4 = 2500;
            for (int i = 1; i <= 4; i++)
            {
                ShopCardReferences pack = MainMenuSetup.Child(packs.gameObject, "Medal Pack " + i).AddComponent<ShopCardReferences>();
                pack.medalsPack = i;
                pack.cardTitleText = Label(pack.gameObject, "Title", "");
            }
            // With adReward = 50 the label reads "Watch a video: +50 coins"; the callback uses the
            // same constant, so text and reward match.
            Button watch = Button(page, "Watch Ad", "Watch a video: +" + adReward + " coins");
            ShowAdButton ad = watch.gameObject.AddComponent<ShowAdButton>();
            ad.callbackEvent = new UnityEvent();
            // Passes -adReward, that is -50, to ReduceCoins.
            ad.callbackEvent.AddListener(() => model.ReduceCoins(-adReward));
            // The click goes to ShowAdButton.ClickButton; the coin callback runs only when that
            // component invokes callbackEvent.
            watch.onClick.AddListener(ad.ClickButton);
        }

        /// <summary>
        /// Read by both the Watch Ad label and its callback.
        /// </summary>
        const int adReward = 50;

        // The coins feedback (BuyCoinsReferences): the congratulation text over one object per tier; a tap on it plays the count-up.
        static GameObject BuyCoinsFeedback(int tiers)
        {
            // A root object with no parent, because Prefab turns it into an asset.
            GameObject root = new GameObject("Buy Coins Feedback");
            BuyCoinsReferences refs = root.AddComponent<BuyCoinsReferences>();
            refs.AnimationsContainer = MainMenuSetup.Child(root, "Animations");
            refs.congratulationText = Label(refs.AnimationsContainer, "Congratulation", "");
            refs.coinsTiersGameobjects = new GameObject[tiers];
            refs.medalsTiersGameobjects = new GameObject[tiers];
            // With zero tiers both arrays stay empty and the container holds only the
            // congratulation text.
            for (int i = 0; i < tiers; i++)
            {
                refs.coinsTiersGameobjects[i] = MainMenuSetup.Child(refs.AnimationsContainer, "Coins Tier " + (i + 1));
                refs.medalsTiersGameobjects[i] = MainMenuSetup.Child(refs.AnimationsContainer, "Medals Tier " + (i + 1));
            }
            refs.coinsToCurrencyAnimationObject = Animated(root, "Coins To Currency");
            refs.medalsToCurrencyAnimationObject = Animated(root, "Medals To Currency");
            return root;
        }

        // The deck belt (8 slots), the inventory grid (one card per deck card, from a prefab), the card pop-up with use and
        // upgrade, the select-mode title and the hero-limit error.
        static void Inventory(GameObject page, HudMainMenuOutputV2 hud)
        {
            GameObject belt = MainMenuSetup.Child(page, "Deck");
            // The belt size comes from this array; the loop reads its Length, so changing 8 here
            // changes the slot count.
            hud.deckAis = new MainBeltAisReferences[8];
            for (int i = 0; i < hud.deckAis.Length; i++)
            {
                // Empty label, so the slot has only the Image, the Button and the components added
                // below.
                GameObject slot = Button(belt, "Deck Slot " + (i + 1), "").gameObject;
                MainBeltAisReferences refs = slot.AddComponent<MainBeltAisReferences>();
                refs.animator = slot.AddComponent<Animator>();
                refs.buttonScript = slot.AddComponent<HudMainMenuButtonV2>();
                // Slot i has index i and sits in deckAis[i].
                refs.buttonScript.index = i;
                refs.buttonScript.hud = hud;
                refs.levelText = Label(slot, "Level", "");
                refs.amountOfCards = Label(slot, "Cards", "");
                hud.deckAis[i] = refs;
            }
            hud.availableAIs_group = MainMenuSetup.Child(page, "Inventory Grid");
            // The grid cell template: a root CardView with an Image and a HudInventoryButton
            // stored on its references. The grid object starts empty.
            hud.availableAIs_CardPrefab = Prefab("MainMenu/AvailableUICard", () =>
            {
                GameObject card = CardView(null, "Available UI Card");
                card.AddComponent<Image>();
                card.GetComponent<AvailableUICardReferences>().button = card.AddComponent<HudInventoryButton>();
                return card;
            });

            InventoryPopUp popUp = MainMenuSetup.Child(page, "Card PopUp").AddComponent<InventoryPopUp>();
            // The pop-up's card is a CardView child with no Image or button, so it only shows the
            // card.
            popUp.card = CardView(popUp.gameObject, "Card").GetComponent<AvailableUICardReferences>();
            popUp.nameText = Label(popUp.gameObject, "Name", "");
            popUp.typeText = Label(popUp.gameObject, "Type", "");
            popUp.rarityText = Label(popUp.gameObject, "Rarity", "");
            popUp.rangedText = Label(popUp.gameObject, "Range", "");
            popUp.statsText = Label(popUp.gameObject, "Stats", "");
            popUp.statsTextValues = Label(popUp.gameObject, "Stat Values", "");
            popUp.infoPopUp = MainMenuSetup.Child(popUp.gameObject, "Card Story").AddComponent<InfoPopUp>();
            popUp.infoPopUp.descriptionText = Label(popUp.infoPopUp.gameObject, "Description", "");
            popUp.lockedOverlay = MainMenuSetup.Child(popUp.gameObject, "Locked");
            popUp.lockText = Label(popUp.lockedOverlay, "Lock Text", "");
            popUp.useButton = Button(popUp.gameObject, "Use", "Use").gameObject.AddComponent<HudInventoryUseButtonV2>();
            popUp.useButton.hud = hud;
            popUp.upgradeButton = Button(popUp.gameObject, "Upgrade", "Upgrade").gameObject.AddComponent<UpgradeButtonV2>();
            popUp.upgradeButton.hudOutput = hud;
            popUp.costText = Label(popUp.upgradeButton.gameObject, "Cost", "");
            // Finds the "Upgrade" TextMeshPro label the Button helper made, the button's first
            // child; the "Cost" label was added after it, so it is not the one found.
            popUp.upgradeText = popUp.upgradeButton.GetComponentInChildren<TextMeshProUGUI>();
            Button close = Button(popUp.gameObject, "Close Card", "Close");
            // Closing goes through the view's ActivateNewInfoPanel(false), not a plain SetActive.
            close.onClick.AddListener(() => hud.ActivateNewInfoPanel(false));
            popUp.gameObject.SetActive(false);
            hud.cardPopUp = popUp;
            // The view gets the same use and upgrade components the pop-up holds.
            hud.aiUseBTN = popUp.useButton;
            hud.aiUpgradeBTN = popUp.upgradeButton;

            // The older info panel, still refreshed by an upgrade.
            hud.infoPanel = MainMenuSetup.Child(page, "Info Panel");
            // A second UpgradeButtonV2, separate from the pop-up's, with the same view.
            hud.upgradeBTN = Button(hud.infoPanel, "Info Upgrade", "Upgrade").gameObject.AddComponent<UpgradeButtonV2>();
            hud.upgradeBTN.hudOutput = hud;
            hud.infoPanel.SetActive(false);

            hud.selectModeTitle = MainMenuSetup.Child(page, "Select Mode");
            Label(hud.selectModeTitle, "Text", "Choose the card to replace");
            hud.selectModeName = Label(hud.selectModeTitle, "Name", "");
            // Hidden until select mode; its Name label is set by the view.
            hud.selectModeTitle.SetActive(false);
            hud.errorLimit = Popup(page, "Error Limit", "Your hero can't carry more cards of this type");
        }

        // A card's view (AvailableUICardReferences): picture, level, copies, lock, new and upgrade marks.
        static GameObject CardView(GameObject parent, string name)
        {
            // Null parent gives a root object (the inventory template); otherwise a child (the
            // pop-up's card).
            GameObject card = parent == null ? new GameObject(name) : MainMenuSetup.Child(parent, name);
            AvailableUICardReferences refs = card.AddComponent<AvailableUICardReferences>();
            refs.levelText = Label(card, "Level", "");
            refs.amountOfCards = Label(card, "Cards", "");
            refs.unlockLevel = Label(card, "Unlock Level", "");
            refs.newIcon = MainMenuSetup.Child(card, "New");
            refs.upgradeArrow = MainMenuSetup.Child(card, "Upgradeable");
            return card;
        }

        // The four chest slots with their pop-up, the free hourly chest, the quest chest and the daily quest pop-up.
        static void Chests(GameObject page)
        {
            // A notice of its own on this page, apart from the shop's one.
            GameObject noMedals = Popup(page, "Not Enough Medals For Chest", "You don't have enough medals");
            ChestPopUp popUp = MainMenuSetup.Child(page, "Chest PopUp").AddComponent<ChestPopUp>();
            popUp.chestType = Text(popUp.gameObject, "Chest Name");
            popUp.goldAmount = Text(popUp.gameObject, "Gold");
            popUp.cardsAmount = Text(popUp.gameObject, "Cards");
            popUp.remainingHours = MainMenuSetup.Child(popUp.gameObject, "Unlock Time");
            popUp.timer = Text(popUp.remainingHours, "Time");
            popUp.otherChest = MainMenuSetup.Child(popUp.gameObject, "Other Chest Unlocking");
            // Empty label; it holds both the "Start unlocking" and "Open now for" labels plus the
            // cost, and the pop-up picks what to show.
            Button open = Button(popUp.gameObject, "Open Chest", "");
            popUp.startUnlocking = Label(open.gameObject, "Start Unlocking", "Start unlocking").gameObject;
            popUp.unlockNow = Label(open.gameObject, "Open Now", "Open now for").gameObject;
            popUp.cost = Text(open.gameObject, "Cost");
            // Every tap on this button calls OnOpenNowPressed, whichever label is showing.
            open.onClick.AddListener(popUp.OnOpenNowPressed);
            Button(popUp.gameObject, "Close Chest", "Close").onClick.AddListener(popUp.HidePopUp);
            popUp.noMedalsPopUp = noMedals;
            popUp.chests = new ChestRelatedGameObjects[0];
            popUp.gameObject.SetActive(false);

            // Slot i gets slotIndex i and shares the single chest pop-up.
            for (int i = 0; i < 4; i++)
            {
                Button button = Button(page, "Chest Slot " + (i + 1), "");
                ChestSlotUpdater slot = button.gameObject.AddComponent<ChestSlotUpdater>();
                slot.slotIndex = i;
                slot.chestPopUp = popUp;
                slot.chests = new ChestRelatedGameObjects[0];
                slot.emptySlot = Label(slot.gameObject, "Empty", "Empty slot").gameObject;
                slot.chestLevel = Text(slot.gameObject, "Chest Level");
                GameObject start = MainMenuSetup.Child(slot.gameObject, "Tap To Unlock");
                slot.startTimerTimer = Text(start, "Unlock Time");
                GameObject unlocking = MainMenuSetup.Child(slot.gameObject, "Unlocking");
                slot.unlockNowTimer = Text(unlocking, "Time Left");
                slot.unlockNowCost = Text(unlocking, "Open Now Price");
                // Each state list holds the one object made for it: "Tap To Unlock", "Unlocking"
                // and "Ready".
                slot.startTimerGOs = new[] { start };
                slot.unlockNowGOs = new[] { unlocking };
                slot.readyToOpenGOs = new[] { Label(slot.gameObject, "Ready", "Open!").gameObject };
                slot.header = new Image[0];
                slot.frame = new Image[0];
                // The listener is on the Button under the slot, so the tap reaches the slot's own
                // updater.
                button.onClick.AddListener(slot.OnChestPressed);
            }

            DailyQuestsPopUp quest = MainMenuSetup.Child(page, "Daily Quest PopUp").AddComponent<DailyQuestsPopUp>();
            quest.questInfo = MainMenuSetup.Child(quest.gameObject, "Quest Info");
            quest.questDetails = Text(quest.questInfo, "Quest");
            quest.progress = Text(quest.questInfo, "Progress");
            quest.progressBar = MainMenuSetup.Child(quest.questInfo, "Progress Bar").AddComponent<Image>();
            quest.comeBack = MainMenuSetup.Child(quest.gameObject, "Come Back");
            quest.timer = Text(quest.comeBack, "Next Quest In");
            // The claim button sits under Quest Info, so it is visible only while Quest Info is
            // active.
            Button claim = Button(quest.questInfo, "Claim Quest Chest", "Claim");
            claim.onClick.AddListener(quest.OnClaimPressed);
            quest.claimButton = claim.gameObject;
            Button(quest.gameObject, "Close Quest", "Close").onClick.AddListener(() => quest.gameObject.SetActive(false));
            quest.gameObject.SetActive(false);
            // The quest pop-up starts hidden; this page button and the pop-up's Close only toggle
            // it.
            Button(page, "Daily Quest", "Daily quest").onClick.AddListener(() => quest.gameObject.SetActive(true));

            // The only difference is the flag: true for the hourly chest, false for the quest
            // chest, which also picks the not-ready message.
            FreeChest(page, "Free Chest", true);
            FreeChest(page, "Quest Chest", false);
        }

        static void FreeChest(GameObject page, string name, bool hourly)
        {
            Button button = Button(page, name, "");
            FreeChestUpdater chest = button.gameObject.AddComponent<FreeChestUpdater>();
            chest.isHourly = hourly;
            chest.textToUpdate = Label(button.gameObject, "Timer", "");
            chest.readyGOs = new[] { Label(button.gameObject, "Ready", "Ready").gameObject };
            // The notice is parented under the chest button and named after it, for example "Free
            // Chest Not Ready".
            chest.popUp = Popup(button.gameObject, name + " Not Ready", hourly ? "Come back when the timer ends" : "Finish the daily quest first");
            button.onClick.AddListener(chest.OnChestPressed);
        }

        // The three hero cards; the selected one's background is tinted gold, the others stay white.
        static void Heroes(GameObject page, HudMainMenuOutputV2 hud)
        {
            hud.selectedColorBackground = new Color32(255, 200, 0, 255);
            hud.unselectedColorBackground = new Color32(255, 255, 255, 255);
            // Three cards: hero i sits in characters[i] while its button index is i + 1, so
            // characters[0] has index 1 and characters[2] has index 3.
            hud.characters = new CharacterSelectCardReferences[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject hero = MainMenuSetup.Child(page, "Hero " + (i + 1));
                hero.AddComponent<Image>();
                CharacterSelectCardReferences refs = hero.AddComponent<CharacterSelectCardReferences>();
                refs.button = hero.AddComponent<HudCharacterSelectButton>();
                refs.button.index = i + 1;
                refs.heroeName = Label(hero, "Name", "");
                refs.statsValue = Label(hero, "Stats", "");
                refs.spellsLimitValue = Label(hero, "Spells", "");
                refs.unitssLimitValue = Label(hero, "Units", "");
                hud.characters[i] = refs;
            }
        }

        // The settings pop-up: music, effects and aim sliders, reset game, rate us and a web page.
        static void Settings(GameObject canvas)
        {
            GameObject settings = MainMenuSetup.Child(canvas, "Settings");
            Slider(settings, "Music Slider", WhichSliderSetting.MusicVolume);
            Slider(settings, "Effects Slider", WhichSliderSetting.SFXVolume);
            // minValue is set on the returned SettingSlider, not on the UI Slider beside it.
            Slider(settings, "Aim Slider", WhichSliderSetting.AimSensitivity).minValue = 0.2f;
            Button reset = Button(settings, "Reset Game", "Reset game");
            // The ResetGame component is added inside the call, then its OnResetPressed is
            // registered as the click.
            reset.onClick.AddListener(reset.gameObject.AddComponent<ResetGame>().OnResetPressed);
            // Made under the settings object and hidden; only the Rate Us button below shows it.
            GameObject rateUs = RateUs(settings);
            rateUs.SetActive(false);
            Button(settings, "Rate Us", "Rate us").onClick.AddListener(() => rateUs.SetActive(true));
            Button web = Button(settings, "Web Page", "Visit our web page");
            OpenUrlButton url = web.gameObject.AddComponent<OpenUrlButton>();
            url.perPlatformUrls = new PlatformKey();
            web.onClick.AddListener(url.OnOpenUrlPressed);
            Button(settings, "Close Settings", "Close").onClick.AddListener(() => settings.SetActive(false));
            // Settings starts hidden; the open button goes on the canvas so it stays visible while
            // settings is closed.
            settings.SetActive(false);
            Button(canvas, "Settings Button", "Settings").onClick.AddListener(() => settings.SetActive(true));
        }

        static SettingSlider Slider(GameObject parent, string name, WhichSliderSetting which)
        {
            GameObject go = MainMenuSetup.Child(parent, name);
            // The UI Slider and the SettingSlider share one object, and the caller gets the
            // SettingSlider.
            go.AddComponent<Slider>();
            SettingSlider slider = go.AddComponent<SettingSlider>();
            slider.whichSlider = which;
            return slider;
        }

        // The rate-us pop-up (ReviewPopUp): five stars, then the mail (bad) or the store page (good).
        static GameObject RateUs(GameObject parent)
        {
            GameObject go = parent == null ? new GameObject("Rate Us PopUp") : MainMenuSetup.Child(parent, "Rate Us PopUp");
            ReviewPopUp review = go.AddComponent<ReviewPopUp>();
            review.perPlatformUrls = new PlatformKey();
            review.review = MainMenuSetup.Child(go, "Review");
            Label(review.review, "Text", "Do you like the game?");
            // Stars are numbered 1 to 5, and each button passes its own number to OnStarClicked.
            for (int star = 1; star <= 5; star++)
            {
                // A copy per pass: a for loop variable is shared by every pass, so without it each
                // lambda would read its value after the loop, 6.
                int stars = star;
                Button(review.review, "Star " + star, "*").onClick.AddListener(() => review.OnStarClicked(stars));
            }
            Button(review.review, "Not Now", "Not now").onClick.AddListener(review.Skip);
            review.badReview = Label(go, "Bad Review", "Tell us what to improve").gameObject;
            review.goodReview = Label(go, "Good Review", "Thanks! Rate us in the store").gameObject;
            return go;
        }

        // The chest opening screen (ChestOpeningUIManager, kept across scenes): a tap shows the next reward, then the summary, then closes.
        static void ChestOpening()
        {
            // The manager is its own root object with the canvas under it, not under the menu
            // canvas.
            ChestOpeningUIManager chest = new GameObject("Chest Opening").AddComponent<ChestOpeningUIManager>();
            GameObject screen = MainMenuSetup.Child(chest.gameObject, "Chest Opening Canvas");
            chest.mainCanvas = screen;
            chest.title = Text(screen, "Title");
            chest.remainingCards = Label(screen, "Remaining", "");
            chest.firstRewardName = Text(screen, "First Reward");
            chest.firstRewardType = Text(screen, "First Reward Type");
            chest.nextRewardName = Text(screen, "Next Reward");
            chest.nextRewardType = Text(screen, "Next Reward Type");
            chest.firstResource = Resource(screen, "First Resource");
            chest.nextResource = Resource(screen, "Next Resource");
            chest.firstCard = Card(screen, "First Card");
            chest.nextCard = Card(screen, "Next Card");
            chest.summaryGO = MainMenuSetup.Child(screen, "Summary");
            chest.goldSummary = Resource(chest.summaryGO, "Gold");
            chest.medalsSummary = Resource(chest.summaryGO, "Medals");
            // Ten summary slots, each inactive from Card.
            chest.summaryCards = new RewardedCard[10];
            for (int i = 0; i < chest.summaryCards.Length; i++)
            {
                chest.summaryCards[i] = Card(chest.summaryGO, "Card " + (i + 1));
            }
            chest.summaryGO.SetActive(false);
            // The summary is both hidden here and listed as an object the manager shuts down at
            // start.
            chest.objectsToShutDownAtStart = new[] { chest.summaryGO };
            chest.animationController = screen.AddComponent<Animator>();
            chest.nextRewardSign = Label(screen, "Tap For Next", "Tap").gameObject;
            chest.closeInstructions = Label(screen, "Tap To Close", "Tap to close").gameObject;
            chest.cardRarityBackgrounds = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
            // Each list has a single entry whose cap is int.MaxValue, the largest int, so no int
            // amount exceeds it.
            chest.goldRelatedImages = new[] { new ResourceImageRelation { resourceCap = int.MaxValue, imageRelated = new Sprite() } };
            chest.medalsRelatedImages = new[] { new ResourceImageRelation { resourceCap = int.MaxValue, imageRelated = new Sprite() } };
            chest.chests = new ChestRelatedGameObjects[0];
            // Each tap on this full-screen button calls ShowNextReward.
            Button(screen, "Chest Tap", "").onClick.AddListener(chest.ShowNextReward);
        }

        static RewardedResource Resource(GameObject parent, string name)
        {
            // Every resource view gets an "Amount" label.
            RewardedResource resource = MainMenuSetup.Child(parent, name).AddComponent<RewardedResource>();
            resource.amount = Label(resource.gameObject, "Amount", "");
            return resource;
        }

        static RewardedCard Card(GameObject parent, string name)
        {
            RewardedCard card = MainMenuSetup.Child(parent, name).AddComponent<RewardedCard>();
            card.amount = Label(card.gameObject, "Amount", "");
            card.cardLevel = Label(card.gameObject, "Level", "");
            // Card views start inactive.
            card.gameObject.SetActive(false);
            return card;
        }

        // A pop-up (inactive) with a message and a close button.
        static GameObject Popup(GameObject parent, string name, string message)
        {
            GameObject popUp = MainMenuSetup.Child(parent, name);
            Label(popUp, "Message", message);
            // The close button is named after the pop-up, for example "Close Error Limit", and its
            // lambda hides that one pop-up.
            Button(popUp, "Close " + name, "OK").onClick.AddListener(() => popUp.SetActive(false));
            popUp.SetActive(false);
            return popUp;
        }

        // A prefab asset, made once: blank references filled first, as the scene does for its own objects.
        static GameObject Prefab(string path, Func<GameObject> build)
        {
            // Resources.Load returns null when nothing is at the path, and only then is the object
            // built.
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
            {
                prefab = build();
                Placeholders.Fill(prefab);
                // The built object is registered under the same path passed to Resources.Load.
                EngineHost.RegisterResource(path, prefab);
            }
            return prefab;
        }

        // The audio manager with a playlist controller per playlist.
        static GameObject AudioManager()
        {
            // Passing the type to the constructor adds RealAudioManager as the object is made.
            GameObject audio = new GameObject("AudioManager", typeof(RealAudioManager));
            // One child per PlaylistType value, named after it plus " Playlist", each holding the
            // value it stands for.
            foreach (PlaylistType playlist in Enum.GetValues(typeof(PlaylistType)))
            {
                MainMenuSetup.Child(audio, playlist + " Playlist").AddComponent<PlayListControllerRegister>().PlaylistType = playlist;
            }
            return audio;
        }

        // An animated object (inactive until its animation plays).
        static GameObject Animated(GameObject parent, string name)
        {
            GameObject go = MainMenuSetup.Child(parent, name);
            go.AddComponent<Animator>();
            // Starts inactive, like every animated object made here.
            go.SetActive(false);
            return go;
        }

        static Button Button(GameObject parent, string name, string label)
        {
            GameObject go = MainMenuSetup.Child(parent, name);
            go.AddComponent<Image>();
            // An empty label adds no "Text" child, so a button's only text then comes from the
            // labels its caller adds.
            if (label.Length > 0)
            {
                Label(go, "Text", label);
            }
            // Unlike MainMenuSetup.Button, this one returns the Button component, uses TextMeshPro
            // and adds no listener; callers wire clicks.
            return go.AddComponent<Button>();
        }

        static TextMeshProUGUI Label(GameObject parent, string name, string text)
        {
            // TextMeshPro, while MainMenuSetup.Label makes legacy Text; the types must match the
            // fields they go into.
            TextMeshProUGUI label = MainMenuSetup.Child(parent, name).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        static Text Text(GameObject parent, string name)
        {
            // Legacy UI Text with no initial text, for fields typed as Text.
            return MainMenuSetup.Child(parent, name).AddComponent<Text>();
        }
    }
}
