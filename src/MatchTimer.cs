/*
 * A timer kept across scene loads. StartCounting records the current time. StopCounting sends the
 * elapsed whole seconds as "timeToMatch", then records a DeltaDNA "ui_startingBattle" event if the
 * SDK has started.
 */
using UnityEngine;
using DeltaDNA;

public class MatchTimer : MonoBehaviour
{
    public static MatchTimer instance;

    private System.DateTime initialTime;
    private System.DateTime stopTime;

    // Start is called before the first frame update
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }

        DontDestroyOnLoad(this.gameObject);
    }

    public void StartCounting()
    {
        Debug.Log("Start counting");
        initialTime = System.DateTime.Now;
    }

    public void StopCounting()
    {
        stopTime = System.DateTime.Now;

        System.TimeSpan timeSpent = stopTime - initialTime;

        // The int cast drops the fraction, so 12.9 s is sent as 12.
        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<int>("startingBattle", "timeToMatch", (int)timeSpent.TotalSeconds);

        if (DDNA.Instance.HasStarted)
        {
            GameEvent gameEvent = new GameEvent("ui_startingBattle");

            DDNA.Instance.RecordEvent(gameEvent);
        }
    }
}
