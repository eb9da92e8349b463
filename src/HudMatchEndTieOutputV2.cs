/*
 * Runs the V2 tie screen. Start hides and prepares the animated elements, fills in the enemy name
 * stored by the V2 win screen and the saved player name, and reports a tie. It then starts the
 * loop that switches each element on and, if configured, off again on its own schedule.
 * SetHudMatchEndModel keeps nothing, so this screen reads no model data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HudMatchEndTieOutputV2:HudMatchEndComponent {

    public AnimatedAndTimedElement[] animatedAndTimedElements;
    [Header("UI Text")]
    public TextMeshProUGUI enemyUserName;
    public TextMeshProUGUI playerUserName;

    bool finishedAppearing = false;

    void Start()
    {
        InitAnimatedElements();

        enemyUserName.text = HudMatchEndWinOutputV2.enemyName;

        playerUserName.text = ServiceLocator.SaveSystem.GetPlayerName();

        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<string>("MatchResult", "result", "Tie");

        StartCoroutine(AnimateElements());
    }

    void InitAnimatedElements()
    {
        // Elements are structs and are edited through the array index, so the flags and times
        // written here persist for AnimateElements.
        for(int i = 0; i < animatedAndTimedElements.Length; ++ i)
        {
            animatedAndTimedElements[i].isCompleted = false;
            animatedAndTimedElements[i].isAlreadyActive = false;

            animatedAndTimedElements[i].SwitchRelatedObjects(false);

            if(animatedAndTimedElements[i].mustTurnOffAfterTime)
            {
                // The turn-off time is absolute from the start of the loop; for example, a 0.5 s
                // delay plus a 1 s turnOffTime gives 1.5 s.
                animatedAndTimedElements[i].realTurnOffTime = animatedAndTimedElements[i].secondsToWaitBeforeActivation + animatedAndTimedElements[i].turnOffTime;
            }
        }
    }

    public IEnumerator AnimateElements()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        float timer = 0;

        // The loop never exits on its own; an element is switched on when the timer reaches its
        // delay, and elements that must turn off are switched off once the timer passes
        // realTurnOffTime.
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

                        // This is checked only from the frame after activation, so even a zero
                        // turnOffTime shows the objects for at least one frame.
                        if(animatedAndTimedElements[i].realTurnOffTime <= timer)
                        {
                            animatedAndTimedElements[i].SwitchRelatedObjects(false);
                            animatedAndTimedElements[i].isCompleted = true;
                        }
                    }
                }
            }

            yield return 0;
            // The timer is advanced after the yield, so the first pass runs at 0 and undelayed
            // elements appear immediately.
            timer += Time.deltaTime;
        }
    }

    public override void SetHudMatchEndModel(IHudMatchEnd hudModel) {}
}
