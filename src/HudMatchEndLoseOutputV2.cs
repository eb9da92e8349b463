/*
 * Shows the V2 loss screen. Start fills in both player names, then saves and reports the
 * level-based ether penalty as a negative gain. It then runs two coroutines: one counts the ether
 * text up to the penalty, and one reveals and hides the inspector-configured animated elements on
 * their own timers. InitAnimatedElements must run first, because it hides every element and
 * computes the turn-off times that AnimateElements compares against. The model from
 * SetHudMatchEndModel must be set before Start, which writes its redraw flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HudMatchEndLoseOutputV2:HudMatchEndComponent {

    IHudMatchEnd model;
    public AnimatedAndTimedElement[] animatedAndTimedElements;
    [Header("Duration of count up effect")]
    public float duration;
    [Header("Time to appear each Object")]
    public float activateEtherPenalty;
    [Header("UI Text")]
    public Text ether;
    public TextMeshProUGUI enemyUserName;
    public TextMeshProUGUI playerUserName;

    bool finishedAppearing = false;
    public PlayerLeveling goldPerArenaData;

    int etherCount;

    void Start()
    {
        InitAnimatedElements();

        // The enemy name is read from a static on the V2 win screen; before the tutorial is
        // completed it is replaced by a fixed label.
        enemyUserName.text = HudMatchEndWinOutputV2.enemyName;

        // An empty or null saved name falls back to a default label.
        if(string.IsNullOrEmpty(ServiceLocator.SaveSystem.GetPlayerName()))
        {
            playerUserName.text = "Player";
        }else{
            playerUserName.text = ServiceLocator.SaveSystem.GetPlayerName();
        }

        if(!ServiceLocator.SaveSystem.IsTutorialCompleted())
        {
            enemyUserName.text = "ENEMY HERO";
        }

        // Negated so that the penalty is saved and counted as a negative gain; for example, 5
        // becomes -5.
        etherCount = -goldPerArenaData.EtherToLosePerArena(ServiceLocator.SaveSystem.GetPlayerLevel());

        ServiceLocator.SaveSystem.SaveEtherBlocksGained(etherCount);

        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<int>("EtherBlocksAmount", "etherBlockAmount", ServiceLocator.SaveSystem.GetEtherBlocks());
        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<string>("MatchResult", "result", "Lose");

        StartCoroutine(EtherCountTo(etherCount, ether, activateEtherPenalty));
        StartCoroutine(AnimateElements());

        model.redraw = true;
    }

    void Update()
    {
        // Texts are rewritten on a redraw only after the count-up has finished, so a redraw cannot
        // overwrite the number while it is still counting.
        if (model.redraw && finishedAppearing)
        {
            UpdateTexts();
            model.redraw = false;
        }
    }

    void InitAnimatedElements()
    {
        // Elements are structs, so each one is changed through its array index; writing to a local
        // copy would leave the array untouched.
        for(int i = 0; i < animatedAndTimedElements.Length; ++ i)
        {
            animatedAndTimedElements[i].isCompleted = false;
            animatedAndTimedElements[i].isAlreadyActive = false;

            animatedAndTimedElements[i].SwitchRelatedObjects(false);

            if(animatedAndTimedElements[i].mustTurnOffAfterTime)
            {
                // The turn-off time is absolute, measured from the start of AnimateElements; for
                // example, a 1.5 s delay plus 2 s on-time gives 3.5 s.
                animatedAndTimedElements[i].realTurnOffTime = animatedAndTimedElements[i].secondsToWaitBeforeActivation + animatedAndTimedElements[i].turnOffTime;
            }
        }
    }

    void UpdateTexts()
    {
        ether.text = string.Format("{0:D} Ether Blocks", etherCount.ToString());
    }

    public override void SetHudMatchEndModel(IHudMatchEnd hudModel)
    {
        model = hudModel;
    }

    public IEnumerator AnimateElements()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        float timer = 0;

        // The loop never ends on its own and keeps running after every entry is completed. Each
        // frame, an unfinished entry is switched on once the timer reaches its delay, and it is
        // either completed at once or later switched off when the timer reaches realTurnOffTime.
        while(true)
        {
            for(int i = 0; i < animatedAndTimedElements.Length; ++i)
            {
                if(animatedAndTimedElements[i].isCompleted == false)
                {
                    if(animatedAndTimedElements[i].isAlreadyActive == false)
                    {
                        if(animatedAndTimedElements[i].secondsToWaitBeforeActivation <= timer)
                        {
                            animatedAndTimedElements[i].SwitchRelatedObjects(true);
                            animatedAndTimedElements[i].isAlreadyActive = true;

                            if(animatedAndTimedElements[i].mustTurnOffAfterTime == false)
                            {
                                animatedAndTimedElements[i].isCompleted = true;
                            }
                        }

                    }else{

                        // The turn-off check only runs from the frame after activation, so even a
                        // zero turnOffTime keeps the objects visible for one frame.
                        if(animatedAndTimedElements[i].realTurnOffTime <= timer)
                        {
                            animatedAndTimedElements[i].SwitchRelatedObjects(false);
                            animatedAndTimedElements[i].isCompleted = true;
                        }
                    }
                }
            }

            yield return 0;
            // The timer grows after the yield, so the first pass sees 0 and entries with no delay
            // appear on that frame.
            timer += Time.deltaTime;
        }
    }

    IEnumerator EtherCountTo(int target, Text targetObject, float startTime) {
        yield return new WaitForSeconds(startTime);
        int start = 0;
        // Lerps from 0 toward the negative target over duration seconds; for example, -8 over 2 s
        // reads -4 at 1 s.
        for (float timer = 0; timer < duration; timer += Time.deltaTime) {
            float progress = timer / duration;
            targetObject.text = string.Format("{0:D} Ether Blocks", ((int)Mathf.Lerp(start, target, progress)).ToString());
            yield return null;
        }
        // The loop exits before progress reaches 1, so the exact target is written afterwards;
        // finishedAppearing then lets Update rewrite the text on a redraw.
        targetObject.text = string.Format("{0:D} Ether Blocks", target.ToString());
        finishedAppearing = true;
    }
}
