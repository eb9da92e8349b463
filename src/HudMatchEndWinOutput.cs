/*
 * Runs the win screen. Start works out the level-based ether and gold rewards, saves them and
 * reports analytics. If a chest slot is free it fills it with a new chest; either way it schedules
 * the chest or no-chest animator, both count-ups and the buttons. UpdateDoubleRewards reruns both
 * count-ups from the current amounts to new ones. Update refreshes the reward sprites from the
 * model on redraw. SetHudMatchEndModel must be called before Start, which writes the model's
 * redraw flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HudMatchEndWinOutput : HudMatchEndComponent {

    IHudMatchEnd model;
    [Header("Objects to appear")]
    public GameObject chestRewardAnimator;
    public GameObject noChestRewardAnimator;
    public GameObject etherRewardAnimator;
    public GameObject coinsRewardAnimator;
    public GameObject buttonsContinue;
    public GameObject buttonsGetReward;
    public GameObject buttonsGetRewardGraphic;
    [Header("Time to appear each Object")]
    public float activateExtraRewards;
    public float activateEtherRewards;
    public float activateCoinsRewards;
    public float activateButtons;
    [Header("UI Text")]
    public Text coins;
    public Text ether;
    public Text chestRarity;
    [Header("Duration of count up effect")]
    public float duration;
    [Header("Images to change")]
    public Image[] imagesToChange;
    [Header("Array of images to select")]
    public Sprite[] rewards;
    public ChestRelatedGameObjects[] chests;
    bool finishedAppearing = false;

    List<RewardedUICard> allEarnedCards;

    public PlayerLeveling goldPerArenaData;

    public int etherCount;
    public int goldCount;

    void Start()
    {
        MainMenuWatchLoseAd.mustShowRateUsPopUp = true;
        // Both rewards are looked up by player level in goldPerArenaData and saved before any
        // animation starts.
        etherCount = goldPerArenaData.EtherToWinPerArena(ServiceLocator.SaveSystem.GetPlayerLevel());

        ServiceLocator.SaveSystem.SaveEtherBlocksGained(etherCount);

        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<int>("EtherBlocksAmount", "etherBlockAmount", ServiceLocator.SaveSystem.GetEtherBlocks());

        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<string>("MatchResult", "result", "Win");

        Debug.Log("Ether Blocks Amount: " + ServiceLocator.SaveSystem.GetEtherBlocks());

        goldCount = goldPerArenaData.GoldPerArena(ServiceLocator.SaveSystem.GetPlayerLevel());

        Debug.LogFormat("puse la static en {0}",HudMainMenuOutputV2.shouldPlayCurrencyReward);

        ServiceLocator.SaveSystem.SaveCoinsGained(goldCount);
        int freeSlot = ServiceLocator.chestManager.GetFreeChestSlot();
        // Any negative slot index takes the no-chest branch, so no chest is stored and the
        // no-chest animator appears instead.
        if (freeSlot >= 0)
        {
            int playerLevel = ServiceLocator.SaveSystem.GetPlayerLevel();
            ChestRarity nextChest = ServiceLocator.chestManager.GetNextChestRarity(playerLevel);
            // The chosen rarity is stored as its int value together with the player level.
            ServiceLocator.chestManager.SetChestSlotData(freeSlot, (int)nextChest, playerLevel, false);
            chestRarity.text = ServiceLocator.chestManager.GetChestName(nextChest);
            // The rarity is passed to every entry in chests, so each one can switch its own
            // objects to match.
            SwitchChest(nextChest);
            StartCoroutine(Activate(activateExtraRewards, chestRewardAnimator));
        } else
        {
            StartCoroutine(Activate(activateExtraRewards, noChestRewardAnimator));
        }
        // The first display counts both amounts up from 0; UpdateDoubleRewards later starts from
        // these amounts.
        StartCoroutine(EtherCountTo(0, etherCount, ether, activateEtherRewards, etherRewardAnimator));
        StartCoroutine(CountTo(0, goldCount, coins, activateCoinsRewards, coinsRewardAnimator));
        StartCoroutine(Activate(activateButtons, buttonsContinue));
        // All three button objects share activateButtons, so they appear after the same delay.
        StartCoroutine(Activate(activateButtons, buttonsGetReward));
        StartCoroutine(Activate(activateButtons, buttonsGetRewardGraphic));
        if (ServiceLocator.HasQuestManager())
        {
            ServiceLocator.questManager.ReportPlayerMatch(true);
        }
        model.redraw = true;
    }

    /// <summary>
    /// Each element of chests receives the same rarity, in array order.
    /// </summary>
    private void SwitchChest(ChestRarity cRarity)
    {
        for(int x = 0; x < chests.Length; ++x)
        {
            chests[x].Switch(cRarity);
        }
    }

    public void UpdateDoubleRewards(int newEther, int newGold)
    {
        // Counts from the current etherCount and goldCount to the new values, replaying each
        // animator's wait first; for example, gold goes from 20 to 40.
        StartCoroutine(EtherCountTo(etherCount, newEther,  ether, activateEtherRewards, etherRewardAnimator));
        StartCoroutine(CountTo (goldCount, newGold, coins, activateCoinsRewards, coinsRewardAnimator));
    }

    void Update()
    {
        if (model.redraw)
        {
            UpdateImages();
            model.redraw = false;
        }

        if (model.redraw && finishedAppearing)
        {
            UpdateTexts();
            model.redraw = false;
        }
    }

    void UpdateTexts()
    {
        coins.text = string.Format("+{0:D}", goldCount.ToString());
        ether.text = string.Format("+{0:D} Ether Blocks", etherCount.ToString());
    }

   void UpdateImages(){
        // imagesToChange must have at least as many slots as the model has images; null slots are
        // skipped.
        for(int i = 0; i < model.endMatchImages.Length; ++i)
        {
            if (imagesToChange[i] != null)
            {
                imagesToChange[i].sprite = GetImage(model.endMatchImages[i].pictureID);
            }
        }
    }

    IEnumerator Activate(float time, GameObject objectToActivate)
    {
            yield return new WaitForSeconds(time);
            objectToActivate.SetActive(true);
    }

    /// <summary>
    /// Waits startTime, shows animationObject, waits its current layer-0 state length (an Animator
    /// is required), then lerps from _start to target; for example, 20 to 40 over 2 s reads 25 at
    /// 0.5 s.
    /// </summary>
    IEnumerator CountTo(int _start, int target, Text targetObject, float startTime, GameObject animationObject) {
        yield return new WaitForSeconds(startTime);
        animationObject.gameObject.SetActive(true);
        yield return new WaitForSeconds(animationObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        int start = _start;
        for (float timer = 0; timer < duration; timer += Time.deltaTime) {
            float progress = timer/ duration;
            targetObject.text = string.Format("+{0:D}", ((int)Mathf.Lerp(start, target, progress)).ToString());
            yield return null;
        }
        // The exact target is written because the loop stops before progress reaches 1; only the
        // gold count sets finishedAppearing.
        targetObject.text = string.Format("+{0:D}", target.ToString());
        finishedAppearing = true;

    }

    /// <summary>
    /// Matches CountTo apart from the ether suffix, and it does not touch finishedAppearing.
    /// </summary>
    IEnumerator EtherCountTo(int _start, int target, Text targetObject, float startTime, GameObject animationObject) {
        yield return new WaitForSeconds(startTime);
        animationObject.gameObject.SetActive(true);
        yield return new WaitForSeconds(animationObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        int start = _start;
        for (float timer = 0; timer < duration; timer += Time.deltaTime) {
            float progress = timer / duration;
            targetObject.text = string.Format("+{0:D} Ether Blocks", ((int)Mathf.Lerp(start, target, progress)).ToString());
            yield return null;
        }
        targetObject.text = string.Format("+{0:D} Ether Blocks", target.ToString());
    }

    private Sprite GetImage(int index)
    {
        

        // A missing rewards array or an out-of-range ID returns null, leaving the image without a
        // sprite instead of throwing.
        if (rewards == null)
        {
            return null;
        }

        if (index < 0 || index >= rewards.Length)
        {
            return null;
        }

        return rewards[index];
    }

    public override void SetHudMatchEndModel(IHudMatchEnd hudModel)
    {
        model = hudModel;
    }
}
