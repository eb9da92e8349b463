using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using UnityEngine;

/// <summary>
/// The player's session with the backend and its cloud timers ("chestSlot", "free", "quest", "shop"). InitSession
/// (after the account details arrive) asks for the last login and starts or validates each timer; listeners hear
/// OnSessionValidated(first session ever), OnTimerValidated when the server confirms a timer, and OnTimerFinished when a
/// validated timer runs out (or arrives run out). Registers itself as ServiceLocator.sessionManager and lives across scenes.
/// </summary>
public class SessionManager : MonoBehaviour
{
    const string chestRewardsDataResourceName = "AllArenasChestRewardsData";

    public static Action<bool> OnSessionValidated;
    public static Action<string> OnTimerFinished;
    public static Action<Timer> OnTimerValidated;

    public int shopDurationInSeconds = 24 * 60 * 60;

    private class TimerState
    {
        public float endTime;
        public bool finished;
    }

    private readonly Dictionary<string, TimerState> timers = new Dictionary<string, TimerState>();

    void Awake()
    {
        if (ServiceLocator.HasSessionManager())
        {
            Destroy(this);
            return;
        }
        ServiceLocator.sessionManager = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        foreach (KeyValuePair<string, TimerState> timer in new List<KeyValuePair<string, TimerState>>(timers))
        {
            if (!timer.Value.finished && timer.Value.endTime <= Time.realtimeSinceStartup)
            {
                timer.Value.finished = true;
                Debug.Log("Timer " + timer.Key + " finished");
                if (OnTimerFinished != null)
                    OnTimerFinished(timer.Key);
            }
        }
    }

    public void InitSession()
    {
        CloudTimerManager.GetLastLoginTime(OnLastLoginTime);
    }

    private void OnLastLoginTime(LogEventResponse response)
    {
        if (response.HasErrors)
        {
            Debug.Log("Session not validated: " + response.Errors);
            return;
        }
        bool isFirstSessionOfAll = response.ScriptData.GetInt("lastLoginTime") == null;
        if (OnSessionValidated != null)
            OnSessionValidated(isFirstSessionOfAll);

        CloudTimerManager.InitTimer(OnTimerResponse, "free", ServiceLocator.chestManager.GetChestBaseDuration(ChestRarity.Free));
        CloudTimerManager.InitTimer(OnTimerResponse, "quest", GetQuestNewDuration());
        CloudTimerManager.InitTimer(OnTimerResponse, "shop", GetShopDurationInSeconds());
        if (ServiceLocator.chestManager.ActiveSlotIndex >= 0)
            CloudTimerManager.GetTimerRemainingSeconds(OnTimerResponse, "chestSlot");
    }

    /// <summary>
    /// Asks the server again for every timer known to this session (e.g. after an ad paused the game).
    /// </summary>
    public void RefreshExistingTimers()
    {
        foreach (string id in new List<string>(timers.Keys))
            CloudTimerManager.GetTimerRemainingSeconds(OnTimerResponse, id);
    }

    public void ResetTimerWithNewDuration(string timerId, int seconds, bool resetFromStartingPoint)
    {
        if (resetFromStartingPoint)
            SetTimer(timerId, seconds);
        CloudTimerManager.ResetTimer(OnTimerResponse, timerId, seconds, resetFromStartingPoint);
    }

    private void OnTimerResponse(LogEventResponse response)
    {
        if (response.HasErrors)
        {
            Debug.Log("Timer not validated: " + response.Errors);
            return;
        }
        string id = response.ScriptData.GetString("timerID");
        int remaining = response.ScriptData.GetInt("remainingSeconds").Value;
        SetTimer(id, remaining);
        Debug.Log("Timer " + id + " validated: " + remaining + " s left");
        if (OnTimerValidated != null)
            OnTimerValidated(new Timer { id = id, secondsRemaining = remaining });
    }

    private void SetTimer(string timerId, int secondsRemaining)
    {
        // Not finished yet even when it arrives run out (after a time away): Update then sends its OnTimerFinished.
        timers[timerId] = new TimerState { endTime = Time.realtimeSinceStartup + secondsRemaining };
    }

    /// <summary>
    /// Time left on a timer, zero when it ran out or is not known yet.
    /// </summary>
    public TimeSpan GetTimerRemainingTime(string timerId)
    {
        int seconds = GetTimerRemainingSeconds(timerId, 0);
        return TimeSpan.FromSeconds(Mathf.Max(0, seconds));
    }

    public int GetTimerRemainingSeconds(string timerId, int valueIfUnknown)
    {
        TimerState timer;
        if (!timers.TryGetValue(timerId, out timer))
            return valueIfUnknown;
        return Mathf.CeilToInt(timer.endTime - Time.realtimeSinceStartup);
    }

    /// <summary>
    /// Seconds until the quest day ends next (AllArenasChestRewardsData hourToEndQuestDay:minuteToEndQuestDay, local time).
    /// </summary>
    public int GetQuestNewDuration()
    {
        AllArenasChestRewardsData data = Resources.Load<AllArenasChestRewardsData>(chestRewardsDataResourceName);
        DateTime now = DateTime.Now;
        DateTime end = now.Date.AddHours(data.hourToEndQuestDay).AddMinutes(data.minuteToEndQuestDay);
        if (end <= now)
            end = end.AddDays(1);
        return (int)Math.Ceiling((end - now).TotalSeconds);
    }

    public int GetShopDurationInSeconds()
    {
        return shopDurationInSeconds;
    }
}
