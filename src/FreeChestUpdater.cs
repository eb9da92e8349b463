/*
 * Drives a chest button that becomes claimable either on an hourly timer keyed "free" or, when
 * isHourly is false, on a "quest" timer together with quest completion. Two flags carry the state:
 * isValidated gates all display and pressing, and isReadyToClaim chooses between a countdown and
 * the claim state. Session and quest events, subscribed for the component's whole lifetime, update
 * those flags and the ready visuals, while UpdateTimer rewrites the label once a second while
 * enabled. Pressing a ready chest requests a chest from the chest manager, shows it on the opening
 * screen and restarts the timer or the quest.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FreeChestUpdater : MonoBehaviour
{
    public TextMeshProUGUI textToUpdate;

    /// <summary>
    /// Stays false until a timer for this chest's mode is confirmed or found expired; while false,
    /// the label reads "Connecting..." and presses do nothing.
    /// </summary>
    bool isValidated;
    /// <summary>
    /// Once true, OnEnable stops re-checking it; only a claim or one of the event handlers changes
    /// it again.
    /// </summary>
    bool isReadyToClaim;
    /// <summary>
    /// Objects shown only while the chest is ready to claim.
    /// </summary>
    public GameObject[] readyGOs;
    public Image timerBG;
    /// <summary>
    /// Optional object shown when a validated but not-ready chest is pressed.
    /// </summary>
    public GameObject popUp;

    /// <summary>
    /// True uses the "free" timer alone; false uses the "quest" timer plus quest completion.
    /// </summary>
    public bool isHourly = true;
    public Color timerUpdatingColor = new Color(0.3568f, 0.3725f, 0.4078f, 1);
    public Color readyToOpenColor = new Color(1, 0.8509f, 0.298f, 1);

    void Awake()
    {
        // Subscribing in Awake and removing in OnDestroy, rather than in OnEnable and OnDisable,
        // keeps the flags current while the object is inactive, so OnEnable starts from up-to-date
        // state.
        SessionManager.OnTimerValidated += OnTimerValidated;
        SessionManager.OnTimerFinished += OnTimerFinished;
        QuestManager.OnQuestChanged += OnQuestChanged;
    }

    void OnEnable()
    {
        // A chest that is already ready stays ready across disable and enable; only an unready one
        // is re-checked against the timers.
        if (!isReadyToClaim)
        {
            // In quest mode the chest is ready if either the quest timer has run out or the
            // current quest is complete.
            if (isHourly)
                isReadyToClaim = (ServiceLocator.sessionManager.GetTimerRemainingSeconds("free", 0)) <= 0;
            else
                isReadyToClaim = (ServiceLocator.sessionManager.GetTimerRemainingSeconds("quest", int.MaxValue)) <= 0 || ServiceLocator.questManager.IsCurrentQuestComplete();

            // A timer already expired locally counts as validated without waiting for a server
            // event; an unready result leaves isValidated unchanged.
            if (!isValidated)
                isValidated = isReadyToClaim;
        }
        Debug.LogFormat("On enabling chest hourlyType:{0} isValidated:{1} isReadyToClaim:{2}", isHourly, isValidated, isReadyToClaim);
        SwitchReadyGO(isReadyToClaim);
        SetBGColor();
        // The first tick comes one second after enabling, then every second until OnDisable
        // cancels it.
        InvokeRepeating("UpdateTimer", 1, 1);
    }

    void OnDisable()
    {
        CancelInvoke("UpdateTimer");
    }

    void OnDestroy()
    {
        SessionManager.OnTimerValidated -= OnTimerValidated;
        SessionManager.OnTimerFinished -= OnTimerFinished;
        QuestManager.OnQuestChanged -= OnQuestChanged;
    }

    void SwitchReadyGO(bool enable)
    {
        for (int i = 0; i < readyGOs.Length; i++)
        {
            readyGOs[i].SetActive(enable);
        }
    }

    void SetBGColor()
    {
        if (timerBG != null)
            timerBG.color = isReadyToClaim ? readyToOpenColor : timerUpdatingColor;
    }

    /// <summary>
    /// on timer validated by the server
    /// </summary>
    /// <param name="timer"></param>
    void OnTimerValidated(Timer timer)
    {
        // Events for the other mode's timer change no flags, but the visuals below are refreshed
        // either way.
        if (isHourly)
        {
            if (timer.id == "free")
            {
                isValidated = true;
                isReadyToClaim = timer.secondsRemaining <= 0;
            }
        }
        else
        {
            if (timer.id == "quest")
            {
                isValidated = true;
                // In quest mode the remaining seconds are only logged; readiness depends on quest
                // completion alone.
                isReadyToClaim = ServiceLocator.questManager.IsCurrentQuestComplete();
                Debug.LogFormat("Free quest timer validated, is ready:{0}, due to timer:{1}.Prgress:{2}/{3}",
                                isReadyToClaim, timer.secondsRemaining,
                                ServiceLocator.questManager.GetCurrentQuestProgress(), ServiceLocator.questManager.GetCurrentQuestGoal());
            }
        }
        SwitchReadyGO(isReadyToClaim);
        SetBGColor();
    }

    /// <summary>
    /// On mobile timer expired
    /// </summary>
    /// <param name="timerId"></param>
    void OnTimerFinished(string timerId)
    {
        if (isHourly)
        {
            if (timerId == "free")
            {
                // Expiry of the hourly timer both validates it and makes the chest claimable.
                isReadyToClaim = true;
                isValidated = true;
            }
        }
        else
        {
            if (timerId == "quest")
            {
                isValidated = true;
                isReadyToClaim = ServiceLocator.questManager.IsCurrentQuestComplete();
                Debug.LogFormat("Free quest timer finished, is ready:{0}.Prgress:{1}/{2}",
                                isReadyToClaim, ServiceLocator.questManager.GetCurrentQuestProgress(), ServiceLocator.questManager.GetCurrentQuestGoal());
            }
        }
        SwitchReadyGO(isReadyToClaim);
        SetBGColor();
    }

    void OnQuestChanged(int newProgress, int newGoal, bool isCompleted)
    {
        if (!isHourly)
        {
            Debug.LogFormat("New:{0}/{1}. Complete:{2}", newProgress, newGoal, isCompleted);
            // Progress changes only matter in quest mode, where the completion flag directly sets
            // readiness.
            isReadyToClaim = isCompleted;
            SwitchReadyGO(isReadyToClaim);
        }
    }


    void UpdateTimer()
    {
        // Not validated shows "Connecting..."; hourly shows "Open!" or a countdown; quest mode
        // shows progress or a countdown.
        if (isValidated)
        {
            if (isHourly)
            {
                if (isReadyToClaim)
                {
                    textToUpdate.text = "Open!";
                }
                else
                {
                    TimeSpan remainingTs = ServiceLocator.sessionManager.GetTimerRemainingTime("free");
                    textToUpdate.text = remainingTs.GetTimeSpanToDHMSString();
                }
            }
            else
            {
                // While the chest is ready or a quest is available, the label shows "Open" on
                // completion or progress over goal, e.g. "3/5"; otherwise it counts down the
                // "quest" timer.
                if (isReadyToClaim || ServiceLocator.questManager.IsQuestAvailable())
                {
                    if (ServiceLocator.questManager.IsCurrentQuestComplete())
                        textToUpdate.text = "Open";
                    else
                        textToUpdate.text = string.Format("{0}/{1}",
                                                            ServiceLocator.questManager.GetCurrentQuestProgress(),
                                                            ServiceLocator.questManager.GetCurrentQuestGoal()
                                                        );
                }
                else
                {
                    TimeSpan remainingTs = ServiceLocator.sessionManager.GetTimerRemainingTime("quest");
                    textToUpdate.text = remainingTs.GetTimeSpanToDHMSString();
                }
            }
        }
        else
        {
            textToUpdate.text = "Connecting...";
        }
    }

    public void OnChestPressed()
    {
        // Presses before validation are ignored, which also blocks another hourly claim until the
        // restarted timer is reported again.
        if (isValidated)
        {
            if (isHourly)
            {
                if (isReadyToClaim)
                {
                    Chest chest = ServiceLocator.chestManager.GetChest(ChestRarity.Free, ServiceLocator.SaveSystem.GetPlayerLevel(),
                                                                ServiceLocator.cardDatabase.GetDeck(), true, ChestOrigin.Free);
                    // Readiness is cleared before the timer restarts so the ready visuals and
                    // background switch back at once.
                    isReadyToClaim = false;
                    SwitchReadyGO(isReadyToClaim);
                    SetBGColor();
                    //SetTimerInvalidated
                    isValidated = false;
                    ServiceLocator.chestManager.StartFreeChestTimer();
                    ServiceLocator.chestOpeningUIManager.SwitchScreen(true, chest, true);
                }
                else
                {
                    if (popUp != null)
                    {
                        popUp.SetActive(true);
                    }
                }
            }
            else
            {
                if (isReadyToClaim)
                {
                    // Readiness is cleared at claim time and becomes true again only through
                    // OnQuestChanged, OnTimerValidated, OnTimerFinished or OnEnable.
                    isReadyToClaim = false;
                    Chest chest = ServiceLocator.chestManager.GetChest(ChestRarity.Quest, ServiceLocator.SaveSystem.GetPlayerLevel(),
                                                                ServiceLocator.cardDatabase.GetDeck(), true, ChestOrigin.Quest);
                    ServiceLocator.chestOpeningUIManager.SwitchScreen(true, chest, true);
                    ServiceLocator.questManager.StartNewQuest(false);
                    SwitchReadyGO(isReadyToClaim);
                    SetBGColor();
                }
                else
                {
                    if (popUp != null)
                    {
                        popUp.SetActive(true);
                    }
                }
            }
            SwitchReadyGO(isReadyToClaim);

        }
    }
}
