/*
 * Runs the chest-opening screen as a persistent singleton registered with the ServiceLocator.
 * Opening with a chest can credit its gold, medals and cards to the save system. It then starts
 * music and a timed sound sequence and lays out the first reward and the summary. Each
 * ShowNextReward call then alternates between the first and next reward slots, stepping through
 * medals and cards until the summary appears; one more call closes the screen. Hiding stops
 * coroutines, turns off the canvas and camera, and triggers the HUD currency animation when
 * content was given.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct ChestRelatedGameObjects {

  public ChestRarity[] relatedRarities;
  public GameObject[] relatedObjects;

  /// <summary>
  /// Shows every related object when the rarity is listed, otherwise hides them all.
  /// </summary>
  public void Switch(ChestRarity testRarity) {
    bool related = IsRarityRelated(testRarity);
    for (int i = 0; i < relatedObjects.Length; i++) {
      relatedObjects[i].SetActive(related);
    }
  }

  public void Switch(bool enable) {
    for (int i = 0; i < relatedObjects.Length; i++) {
      relatedObjects[i].SetActive(enable);
    }
  }

  /// <summary>
  /// Linear search; an empty relatedRarities array returns false, so Switch(rarity) then hides
  /// everything.
  /// </summary>
  public bool IsRarityRelated(ChestRarity testRarity) {
    for (int i = 0; i < relatedRarities.Length; i++) {
      if (testRarity == relatedRarities[i])
        return true;
    }
    return false;
  }
}

public class ChestOpeningUIManager : MonoBehaviour {
  public GameObject mainCanvas;
  public GameObject mainCamera;

  private HudMainMenuOutputV2 hud;
  /// <summary>
  /// Set when content is given and cleared on hide, so the HUD reward animation plays once per
  /// opening.
  /// </summary>
  private bool shouldPlayRewardAnimationAfterClosed = false;

  public GameObject[] objectsToShutDownAtStart;

  public GameObject summaryGO;

  public ChestRelatedGameObjects[] chests;
  public Text firstRewardName;
  public Text firstRewardType;
  public Text nextRewardName;
  public Text nextRewardType;
  public Text title;
  public TMPro.TextMeshProUGUI remainingCards;

  private Chest currentChest;
  public Sprite[] cardRarityBackgrounds;
  public Sprite unitCardIcon;
  public Sprite spellCardIcon;

  public ResourceImageRelation[] goldRelatedImages;
  public Sprite goldIcon;
  public ResourceImageRelation[] medalsRelatedImages;
  public Sprite medalIcon;

  public RewardedCard firstCard;
  public RewardedCard nextCard;
  public GameObject newCardEffect;

  public RewardedResource firstResource;
  public RewardedResource nextResource;
  public RewardedResource goldSummary;
  public RewardedResource medalsSummary;
  public RewardedCard[] summaryCards;

  public Animator animationController;

  /// <summary>
  /// Slots per summary row; SetUpSummary assumes summaryCards is laid out in rows of this size.
  /// </summary>
  public int summaryCardsPerRow = 5;

  /// <summary>
  /// Index of the next card reward to show; UpdateRemainingCards also starts counting from here.
  /// </summary>
  private int currentCardIndex;
  private bool needsToShowMedals;
  /// <summary>
  /// True when the next card goes into the first slot, false when it goes into the next slot.
  /// </summary>
  private bool setFirst;

  public GameObject nextRewardSign;
  public GameObject closeInstructions;
  public ElementScaleAC nextRewardAnimator;

  public string firstTitle = "Claim your rewards";
  public string summaryTitle = "Rewards";

  public int secondsToWaitBeforeNewEffectAppears = 1;
  public float secondsToWaitBeforeAnimatingTap = 5F;

  public string ribbonSoundName = "Jump";
  public float waitForRibbonSound = 1f;
  public string boxFallingSoundName = "PlayerHit";
  public float waitForBoxFallingSound = 1f;
  public string boxOpeningSoundName = "Reload";
  public float waitForBoxOpeningSound = 1f;
  public string cardShowingSoundName = "Character1Shoot";
  public float waitForFirstCardShowingSound = 1f;
  public string summaryShowingSoundName = "Die";


  /// <summary>
  /// The first instance registers itself, survives scene loads and starts hidden without changing
  /// the music; any later copy destroys itself.
  /// </summary>
  void Awake() {
    if (!ServiceLocator.HasChestOpeningUIManager()) {
      ServiceLocator.chestOpeningUIManager = this;
      DontDestroyOnLoad(gameObject);
      HideScreen(false);
    }
    else {
      Destroy(gameObject);
    }
  }


  public void HideScreen(bool playMenuMusic = true) {
    if (playMenuMusic) {
      ServiceLocator.audioManager.RandomSongFromPlaylist(PlaylistType.MainMenu);
    }
    SwitchScreen(false);
  }

  /// <summary>
  /// Visiblity handler for chest opening screen. When hiding always use a null parameter otherwise it will open as if you were openning a chest,
  /// when opening you need to use a valid Chest otherwise you will see an empty chest, when calling the screen you need to specify if you want to give
  /// the cards, gold and medals or just you want the screen to open just to show a chest content.
  /// </summary>
  /// <param name="enable">decide the visibility of the screen</param>
  /// <param name="chestToOpen">A valid Chest</param>
  /// <param name="mustGiveChestContent">decides if the content of the chest must be given or is just for visuals and animations</param>
  public void SwitchScreen(bool enable, Chest chestToOpen = null, bool mustGiveChestContent = false) {
    // Enabling with a null chest takes the hide branch.
    if (enable && chestToOpen != null) {
      GameObject hudMainMenu = GameObject.Find("MainMenuManager");
      // If the menu manager is not found, hud keeps whatever value it already had.
      if (hudMainMenu != null) {
        hud = hudMainMenu.GetComponent<HudMainMenuOutputV2>();
      }
      closeInstructions.SetActive(false);
      nextRewardSign.SetActive(false);
      currentChest = chestToOpen;
      if (mustGiveChestContent) {
        // Gold is always saved and recorded for the HUD; medals are handled only when the chest
        // has some.
        ServiceLocator.SaveSystem.SaveCoinsGained(currentChest.totalGold);
        HudMainMenuOutputV2.coinsToReward = currentChest.totalGold;
        if (currentChest.totalMedals > 0) {
          ServiceLocator.SaveSystem.SaveMedals(currentChest.totalMedals);
          HudMainMenuOutputV2.medalsToReward = currentChest.totalMedals;
        }
        shouldPlayRewardAnimationAfterClosed = true;
        for (int i = 0; i < currentChest.cardRewardsIndexes.Length; i++) {
          CardData cardRewardData = ServiceLocator.cardDatabase[currentChest.cardRewardsIndexes[i]];
          // Read before the collectable count is raised; WaitForAnimationToEnd later uses it to
          // decide whether to show the new-card effect.
          cardRewardData.GetCardNewStatus = cardRewardData.IsUnlockedButNew();
          // cardRewardsAmounts runs in parallel with cardRewardsIndexes, one amount per card
          // index.
          cardRewardData.collectables = cardRewardData.collectables + currentChest.cardRewardsAmounts[i];
          ServiceLocator.SaveSystem.SavePlayerCardData(cardRewardData.id, cardRewardData.collectables, cardRewardData.currentLevel);
        }
        MainMenuV2.UpdateUI();
      }
      ServiceLocator.audioManager.RandomSongFromPlaylist(PlaylistType.ChestOpening);
      // Started by name, and StopAllCoroutines in the hide branch and in ShowNextReward ends it.
      StartCoroutine("PlaySounds");
      ShutDownStartingGOs();
      // Depends on currentChest having been set above.
      SetFirstReward();
      mainCanvas.SetActive(true);
      mainCamera.SetActive(true);

      if (hud != null) {
        hud.StopAllCurrencyAnimationEffects();
      }
    }
    else {
      StopAllCoroutines();
      mainCanvas.SetActive(false);
      mainCamera.SetActive(false);
      if (shouldPlayRewardAnimationAfterClosed) {
        HudMainMenuOutputV2.typeofReward = TypeOfReward.Chest;
        if (hud != null) {
          hud.TriggerCurrencyAnimation();
        }
        shouldPlayRewardAnimationAfterClosed = false;
      }
      // HideScreen passes no chest, so currentChest is cleared here.
      currentChest = chestToOpen;
    }
  }

  /// <summary>
  /// The waits add up: with every wait at 1 s, the ribbon plays at 1 s, the falling box at 2 s, the
  /// opening at 3 s and the card at 4 s; the next-reward sign then appears and its idle timer
  /// starts.
  /// </summary>
  IEnumerator PlaySounds() {
    yield return new WaitForSeconds(waitForRibbonSound);
    ServiceLocator.audioManager.PlaySound(ribbonSoundName, transform);
    yield return new WaitForSeconds(waitForBoxFallingSound);
    ServiceLocator.audioManager.PlaySound(boxFallingSoundName, transform);
    yield return new WaitForSeconds(waitForBoxOpeningSound);
    ServiceLocator.audioManager.PlaySound(boxOpeningSoundName, transform);
    yield return new WaitForSeconds(waitForFirstCardShowingSound);
    ServiceLocator.audioManager.PlaySound(cardShowingSoundName, transform);
    nextRewardSign.SetActive(true);
    StartCoroutine("WaitForTapOrAnimateSign");

  }

  #region OpenChestMethods

  private void ShutDownStartingGOs() {
    for (int i = 0; i < objectsToShutDownAtStart.Length; i++) {
      objectsToShutDownAtStart[i].SetActive(false);
    }
  }

  private void SwitchChest() {
    for (int i = 0; i < chests.Length; i++) {
      chests[i].Switch(currentChest.rarity);
    }
  }

  /// <summary>
  /// Gold always goes into the first slot. setFirst is false, so the first tap fills the next slot
  /// with medals, or with the first card when the chest has no medals.
  /// </summary>
  private void SetFirstReward() {
    title.text = firstTitle;
    SwitchChest();
    SetUpSummary();
    setFirst = false;
    currentCardIndex = 0;
    SetRewardedResource(true, firstResource);
    SetRewardTexts(true, "Gold");
    nextResource.gameObject.SetActive(false);
    firstCard.gameObject.SetActive(false);
    nextCard.gameObject.SetActive(false);

    needsToShowMedals = currentChest.totalMedals > 0 ? true : false;
    // Passing true includes the medals, which have not been shown yet, in the count.
    UpdateRemainingCards(true);
    newCardEffect.SetActive(false);
  }

  /// <summary>
  /// Trace for a chest with medals and two cards: tap 1 shows medals in the next slot, tap 2 card 0
  /// in the first slot, tap 3 card 1 in the next slot. Tap 4 finds the index at 2 and shows the
  /// summary, and tap 5 closes the screen.
  /// </summary>
  public void ShowNextReward() {
    CardData cardData = null;
    newCardEffect.SetActive(false);
    if (currentCardIndex < currentChest.cardRewardsIndexes.Length) {
      if (setFirst) {
        firstResource.gameObject.SetActive(false);
        // Post-increment moves the index forward, so the amount is read at currentCardIndex - 1.
        cardData = ServiceLocator.cardDatabase[currentChest.cardRewardsIndexes[currentCardIndex++]];
        SetRewardedCard(cardData, firstCard, currentChest.cardRewardsAmounts[currentCardIndex - 1]);
        SetRewardTexts(true, cardData.name, cardData.rarity.ToString());
        setFirst = false;
      }
      else {
        if (needsToShowMedals) {
          SetRewardTexts(false, "Medals");
          nextCard.gameObject.SetActive(false);
          SetRewardedResource(false, nextResource);
          needsToShowMedals = false;
        }
        else {
          nextResource.gameObject.SetActive(false);
          cardData = ServiceLocator.cardDatabase[currentChest.cardRewardsIndexes[currentCardIndex++]];
          SetRewardedCard(cardData, nextCard, currentChest.cardRewardsAmounts[currentCardIndex - 1]);
          SetRewardTexts(false, cardData.name, cardData.rarity.ToString());
        }
        setFirst = true;
      }
      animationController.SetTrigger("ShowNextCard");
      ServiceLocator.audioManager.PlaySound(cardShowingSoundName, transform);
      UpdateRemainingCards(false);
      // Also ends PlaySounds if it is still running, then restarts the idle timer for the sign.
      StopAllCoroutines();
      nextRewardAnimator.Stop();
      StartCoroutine("WaitForTapOrAnimateSign");
      if (cardData != null) {
        // The card is passed by name-based start so the delayed new-card effect can read its
        // status.
        StartCoroutine("WaitForAnimationToEnd", cardData);
      }
    }
    else {
      StopAllCoroutines();
      nextRewardAnimator.Stop();
      nextRewardSign.SetActive(false);
      // The summary is already up, so this tap closes the screen and restores menu music.
      if (summaryGO.activeInHierarchy) {
        HideScreen();
      }
      else {
        closeInstructions.SetActive(true);
        remainingCards.text = string.Empty;
        ServiceLocator.audioManager.PlaySound(summaryShowingSoundName, transform);
        animationController.SetTrigger("ShowSummary");
        summaryGO.SetActive(true);
        title.text = summaryTitle;
      }
    }
  }

  /// <summary>
  /// Plays the sign's attention animation after the delay; every tap stops and restarts this wait.
  /// </summary>
  IEnumerator WaitForTapOrAnimateSign() {
    yield return new WaitForSeconds(secondsToWaitBeforeAnimatingTap);
    nextRewardAnimator.Play();
  }

  IEnumerator WaitForAnimationToEnd(CardData _card) {
    yield return new WaitForSeconds(secondsToWaitBeforeNewEffectAppears);
    newCardEffect.SetActive(_card.GetCardNewStatus);
  }

  /// <summary>
  /// Counts card copies not yet shown, plus one for medals when asked. Medals plus cards of amounts
  /// 3 and 2 start at 6; after the medals 5, after card 0 2, after card 1 0.
  /// </summary>
  private void UpdateRemainingCards(bool addMedals = false) {
    int remaining = 0;
    if (currentChest.totalMedals > 0 && addMedals) {
      remaining++;
    }
    for (int i = currentCardIndex; i < currentChest.cardRewardsIndexes.Length; i++) {
      remaining = remaining + currentChest.cardRewardsAmounts[i];
    }
    remainingCards.text = remaining.ToString();
  }

  private void SetUpSummary() {
    SetRewardedResource(true, goldSummary);

    if (currentChest.totalMedals > 0) {
      SetRewardedResource(false, medalsSummary);
    }
    else {
      medalsSummary.gameObject.SetActive(false);
    }

    // All slots are hidden first, so no cards from an earlier, larger chest stay visible.
    for (int i = 0; i < summaryCards.Length; i++) {
      summaryCards[i].gameObject.SetActive(false);
    }

    // Splits cards into rows: with 6 cards, offset is 4. Slots 0-3 are filled, then k jumps to
    // summaryCardsPerRow (5) for the rest. Later jumps go to row starts 10, 15 and so on whenever
    // the current row holds offset cards. Offset never exceeds summaryCardsPerRow.
    int offset = Mathf.Min(currentChest.cardRewardsIndexes.Length / 2 + 1, summaryCardsPerRow);
    int offsetMultiplier = 1;
    int j = 0;
    int k = 0;
    while (j < currentChest.cardRewardsIndexes.Length) {
      if (k == summaryCardsPerRow * (offsetMultiplier - 1) + offset) {
        k = summaryCardsPerRow * offsetMultiplier;
        offsetMultiplier++;
        // On overflow the remaining cards are left out of the summary only; the chest content was
        // already handled in SwitchScreen.
        if (k >= summaryCards.Length) {
          Debug.LogWarningFormat("We run out of space in the summary. Total cards:{0} SummarySlots{1}", currentChest.cardRewardsIndexes.Length, summaryCards.Length);
          break;
        }
      }
      CardData cardData = ServiceLocator.cardDatabase[currentChest.cardRewardsIndexes[j]];
      SetRewardedCard(cardData, summaryCards[k], currentChest.cardRewardsAmounts[j]);
      j++; k++;
    }
  }

  /// <summary>
  /// The background is indexed by the rarity enum value, so cardRarityBackgrounds needs one sprite
  /// per rarity in enum order. Spells get the spell icon and every other type gets the unit icon.
  /// </summary>
  private void SetRewardedCard(CardData card, RewardedCard rewardedCard, int amount) {
    Sprite background = cardRarityBackgrounds[(int)card.rarity];
    Sprite logo = ((int)card.type == (int)CardType.Spell ? spellCardIcon : unitCardIcon);
    rewardedCard.SetCardVisuals(background, logo, amount, card.id);
  }

  /// <summary>
  /// Also activates the target object, and uses total gold or total medals according to isGold.
  /// </summary>
  private void SetRewardedResource(bool isGold, RewardedResource rewardedResource) {
    rewardedResource.gameObject.SetActive(true);
    int resourceAmount = (isGold ? currentChest.totalGold : currentChest.totalMedals);
    Sprite loot = isGold ? GetGoldRelatedImage(resourceAmount) : GetMedalsRelatedImage(resourceAmount);
    Sprite logo = isGold ? goldIcon : medalIcon;
    rewardedResource.SetResourceVisuals(loot, logo, resourceAmount);
  }

  private void SetRewardTexts(bool isFirst, string name, string type = "") {
    if (isFirst) {
      firstRewardName.text = name;
      firstRewardType.text = type;
    }
    else {
      nextRewardName.text = name;
      nextRewardType.text = type;
    }
  }

  /// <summary>
  /// Returns the first tier whose cap is at or above the amount, so tiers must be in ascending cap
  /// order. With caps 100, 500 and 1000, 300 gold gives the second image and 2000 gold falls
  /// through to the last.
  /// </summary>
  public Sprite GetGoldRelatedImage(int gold) {
    for (int i = 0; i < goldRelatedImages.Length; i++) {
      if (gold <= goldRelatedImages[i].resourceCap) {
        return goldRelatedImages[i].imageRelated;
      }
    }
    return goldRelatedImages[goldRelatedImages.Length - 1].imageRelated;
  }

  /// <summary>
  /// Same tier rule as for gold, applied to the medal images.
  /// </summary>
  public Sprite GetMedalsRelatedImage(int medals) {
    for (int i = 0; i < medalsRelatedImages.Length; i++) {
      if (medals <= medalsRelatedImages[i].resourceCap) {
        return medalsRelatedImages[i].imageRelated;
      }
    }
    return medalsRelatedImages[medalsRelatedImages.Length - 1].imageRelated;
  }
  #endregion
}
