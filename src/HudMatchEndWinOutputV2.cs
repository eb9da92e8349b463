/*
 * Drives the match-win screen. On Start it computes coin and ether rewards from the player's
 * level, saves them, reports analytics, passes the amounts to HudMainMenuOutputV2 through static
 * fields for the main menu's reward animation, and, once the tutorial is completed, fills a free
 * chest slot. It then starts three coroutines: count-ups for the ether and coin texts and a timer
 * that switches animated elements on and off. The model must be set through SetHudMatchEndModel
 * before Start, which writes its redraw flag; Update rewrites the texts once the coin count-up has
 * finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HudMatchEndWinOutputV2 : HudMatchEndComponent
{
    private IHudMatchEnd model;

    public AnimatedAndTimedElement[] animatedAndTimedElements;

    /// <summary>
    /// Delays before the coin and ether count-ups begin, in seconds.
    /// </summary>
    public float countCoinsWaitInSeconds = 3f;
    public float countEtherWaitInSeconds = 6f;

    [Header("UI Text")]
    public Text coins;
    public Text ether;
    public Text chestRarity;
    public TextMeshProUGUI enemyUserName;
    public TextMeshProUGUI playerUserName;
    /// <summary>
    /// Static, so it is set from outside before this screen starts; shown only when the tutorial is
    /// completed.
    /// </summary>
    public static string enemyName;
    
    // the duration the count lasts in seconds
    [Header("Duration of count up effect")]
    public float duration;

    public ChestRelatedGameObjects[] chests;

    /// <summary>
    /// Set when the coin count-up finishes; Update waits for it before redrawing texts.
    /// </summary>
    bool finishedAppearing = false;

    public PlayerLeveling goldPerArenaData;
    public int etherCount = 0;
    public int goldCount = 0;

    void Start()
    {
        InitAnimatedElements();

        if (string.IsNullOrEmpty(ServiceLocator.SaveSystem.GetPlayerName()))
        {
            playerUserName.text = "Player";
        }
        else
        {
            playerUserName.text = ServiceLocator.SaveSystem.GetPlayerName();
        }

        // The rate-us popup is requested only for players past the tutorial.
        MainMenuWatchLoseAd.mustShowRateUsPopUp = ServiceLocator.SaveSystem.IsTutorialCompleted();
        etherCount = goldPerArenaData.EtherToWinPerArena(ServiceLocator.SaveSystem.GetPlayerLevel());
        ServiceLocator.SaveSystem.SaveEtherBlocksGained(etherCount);
        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics("EtherBlocksAmount", "etherBlockAmount", ServiceLocator.SaveSystem.GetEtherBlocks());
        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics("MatchResult", "result", "Win");

        Debug.Log("Ether Blocks Amount: " + ServiceLocator.SaveSystem.GetEtherBlocks());

        goldCount = goldPerArenaData.GoldPerArena(ServiceLocator.SaveSystem.GetPlayerLevel());
        ServiceLocator.SaveSystem.SaveCoinsGained(goldCount);
        // These static fields carry the amounts to the main menu, which animates them when
        // shouldPlayCurrencyReward is set.
        HudMainMenuOutputV2.coinsToReward = goldCount;
        HudMainMenuOutputV2.etherToReward = etherCount;

        // Animate currency gained
        HudMainMenuOutputV2.shouldPlayCurrencyReward = true;
        HudMainMenuOutputV2.typeofReward = TypeOfReward.AfterMatch;

        if (ServiceLocator.SaveSystem.IsTutorialCompleted())
        {
            enemyUserName.text = enemyName;
            //chest animation
            int index = ServiceLocator.chestManager.GetFreeChestSlot();
            if (index >= 0)
            {
                int level = ServiceLocator.SaveSystem.GetPlayerLevel();
                ChestRarity rarity = ServiceLocator.chestManager.GetNextChestRarity(level);
                
                //save the chest in the slot
                ServiceLocator.chestManager.SetChestSlotData(index, (int)rarity, level, false);
                chestRarity.text = ServiceLocator.chestManager.GetChestName(rarity);
                SwitchChest(rarity);
            }
            else{
                chestRarity.text = "No chest earned";
                SwitchChest(ChestRarity.Free);
            }
        }else{
            enemyUserName.text = "ENEMY HERO";
        }

        // Animate Count Up Ether
        StartCoroutine(EtherCountTo(0, etherCount, ether, countEtherWaitInSeconds));
        // Animate Count Up Text
        StartCoroutine(CountTo(0, goldCount, coins, countCoinsWaitInSeconds));

        // Animate Assets: sliding, chests, etc
        StartCoroutine(AnimateElements());

        // Check for quests
        if (ServiceLocator.HasQuestManager())
            ServiceLocator.questManager.ReportPlayerMatch(true);

        // Requests a text rewrite; Update acts on it only after the coin count-up has finished.
        model.redraw = true;
    }

    /// <summary>
    /// Resets every element to inactive and hidden, and precomputes the absolute time at which
    /// timed elements turn off.
    /// </summary>
    private void InitAnimatedElements()
    {
        for (int i = 0; i < animatedAndTimedElements.Length; i++)
        {
            animatedAndTimedElements[i].isCompleted = false;
            animatedAndTimedElements[i].isAlreadyActive = false;
            animatedAndTimedElements[i].SwitchRelatedObjects(false);

            if (animatedAndTimedElements[i].mustTurnOffAfterTime)
            {
                // Example: activation at 1.5 s with turnOffTime 2 gives realTurnOffTime 3.5 s on
                // AnimateElements' timer.
                animatedAndTimedElements[i].realTurnOffTime = animatedAndTimedElements[i].secondsToWaitBeforeActivation + animatedAndTimedElements[i].turnOffTime;
            }
        }
    }

    private void SwitchChest(ChestRarity cRarity)
    {
        for (int i = 0; i < chests.Length; i++)
        {
            chests[i].Switch(cRarity);
        }
    }

    /// <summary>
    /// Counts both texts from the current amounts to the new ones with no delay, and updates the
    /// static rewards the main menu will show.
    /// </summary>
    public void UpdateDoubleRewards(int newEther, int newGold)
    {
        HudMainMenuOutputV2.etherToReward = newEther;
        HudMainMenuOutputV2.coinsToReward = newGold;

        StartCoroutine(EtherCountTo(etherCount, newEther, ether, 0f));
        StartCoroutine(CountTo(goldCount, newGold, coins, 0f));
    }
    public IEnumerator AnimateElements()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        
        float timer = 0;
        // Loops without end; the coroutine stops only when this component's GameObject is
        // deactivated or destroyed.
        while(true)
        {
            for (int i = 0; i < animatedAndTimedElements.Length; i++)
            {
                if (!animatedAndTimedElements[i].isCompleted)
                {
                    if (!animatedAndTimedElements[i].isAlreadyActive)
                    {
                        // An inactive element switches on once the timer reaches its wait; without
                        // a turn-off time it is then done.
                        if (animatedAndTimedElements[i].secondsToWaitBeforeActivation <= timer)
                        {
                            animatedAndTimedElements[i].SwitchRelatedObjects(true);
                            animatedAndTimedElements[i].isAlreadyActive = true;
                            if (!animatedAndTimedElements[i].mustTurnOffAfterTime)
                            {
                                animatedAndTimedElements[i].isCompleted = true;
                            }
                        }
                    }
                    else if (animatedAndTimedElements[i].realTurnOffTime <= timer)
                    {
                        // An active timed element switches off and is done once the timer passes
                        // realTurnOffTime.
                        animatedAndTimedElements[i].SwitchRelatedObjects(false);
                        animatedAndTimedElements[i].isCompleted = true;
                    }
                }
            }
            yield return 0;
            // Advanced after the yield, so the first pass checks elements at time zero.
            timer += Time.deltaTime;
        }
    }
    
    void Update()
    {
        if(model.redraw && finishedAppearing)
        {
            UpdateTexts();
            model.redraw = false;
        }
    }

    private void UpdateTexts()
    {
        coins.text = "+" + string.Format("{0:D}", goldCount);
        ether.text = "+" + string.Format("{0:D} Ether Blocks", etherCount);

    }

    IEnumerator Activate(float time, GameObject objectToActivate)
    {
        yield return new WaitForSeconds(time);
        objectToActivate.SetActive(true);
    }

    IEnumerator CountTo(int _start, int target, Text targetObject, float startTime)
    {
        yield return new WaitForSeconds(startTime);

        int start = _start;
        // Interpolates over duration seconds; e.g. 0 to 150 with duration 2 shows 75 at one
        // second. With duration 0 the loop is skipped and only the final value is written.
        for (float timer = 0; timer < duration; timer += Time.deltaTime)
        {
            float progress = timer / duration;
            targetObject.text = "+" + string.Format("{0:D}", ((int)Mathf.Lerp(start, target, progress)).ToString());
            yield return null;
        }
        // The loop ends with progress below 1 and truncated values, so this write lands exactly on
        // target.
        targetObject.text = "+" + string.Format("{0:D}", target.ToString());
        // Only the coin count sets this, so text redraws in Update wait on coins, not ether.
        finishedAppearing = true;
    }

    /// <summary>
    /// Same count-up as CountTo with an Ether Blocks suffix, but it leaves finishedAppearing
    /// untouched.
    /// </summary>
    IEnumerator EtherCountTo(int _start, int target, Text targetObject, float startTime)
    {
        yield return new WaitForSeconds(startTime);

        int start = _start;
        for (float timer = 0; timer < duration; timer += Time.deltaTime)
        {
            float progress = timer / duration;
            targetObject.text = "+" + string.Format("{0:D} Ether Blocks", ((int)Mathf.Lerp(start, target, progress)).ToString());
            yield return null;
        }
        targetObject.text = "+" + string.Format("{0:D} Ether Blocks", target.ToString());
    }

    public override void SetHudMatchEndModel(IHudMatchEnd hudModel)
    {
        model = hudModel;
    }
}
