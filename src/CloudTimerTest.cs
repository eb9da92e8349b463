/*
 * Drives two countdowns that are kept on the server through CloudTimerManager: a fixed-length
 * timer and an interactive timer. Each init, reset or query sends a request. Its callback reads
 * remainingSeconds from the response ScriptData, shows it and starts a local coroutine that counts
 * down once per second. When the fixed timer reaches zero, it asks the server to reset and then
 * restarts. The interactive timer just stops at zero. The coroutines are started and stopped by
 * their string names, which lets the callbacks stop any running counter before starting a new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class CloudTimerTest : MonoBehaviour 
{
    public Text FixedLengthTimer;
    public Text InteractiveTimer;

    public string InteractiveTimerID = "testInteractiveTimer";
    public string FixedTimerID = "testFixedLengthTimer";

    public int InteractiveTimerDuration = 5;
    public int FixedTimerDuration = 10;
    
    /// <summary>
    /// Local copies of the remaining seconds that the coroutines decrement between server
    /// responses.
    /// </summary>
    public int FixedLengthTimerSeconds;
    public int InteractiveTimerSeconds;

    public GameObject fixedTimerButton;
    public GameObject interactiveTimerButton;

    public void SetInteractiveTimer()
    {
        CloudTimerManager.InitTimer(InitInteractiveTimerResponseCallback, InteractiveTimerID, InteractiveTimerDuration);
    }

    /// <summary>
    /// Hides the start button and starts counting from the server's remainingSeconds. Reading
    /// .Value on GetInt expects the key to be in ScriptData.
    /// </summary>
    private void InitInteractiveTimerResponseCallback(LogEventResponse response)
    {
        interactiveTimerButton.SetActive(false);
        GSData data = response.ScriptData;

        string timerID = data.GetString("timerID");

        InteractiveTimer.text = data.GetInt("remainingSeconds").Value.ToString();
        InteractiveTimerSeconds = data.GetInt("remainingSeconds").Value;
        StartCoroutine("InteractiveTimerCounter");
        Debug.Log(response.RequestId + " TimerID: " + timerID + " remainingSeconds: " + InteractiveTimerSeconds);
    }

    public void SetFixedLengthTimer()
    {
        CloudTimerManager.InitTimer(InitFixedTimerResponseCallback, FixedTimerID, FixedTimerDuration);
    }

    private void InitFixedTimerResponseCallback(LogEventResponse response)
    {
        fixedTimerButton.SetActive(false);
        GSData data = response.ScriptData;

        string timerID = data.GetString("timerID");

        FixedLengthTimer.text = data.GetInt("remainingSeconds").Value.ToString();
        FixedLengthTimerSeconds = data.GetInt("remainingSeconds").Value;
        StartCoroutine("FixedTimerCounter");
        Debug.Log(response.RequestId + " TimerID: " + timerID + " remainingSeconds: " + FixedLengthTimerSeconds);
    }

    /// <summary>
    /// Zero-argument reset, which passes fromStart as false. The fixed countdown calls this one
    /// when it reaches zero.
    /// </summary>
    public void resetFixedLengthTimer()
    {
        StopCoroutine("FixedTimerCounter");
        CloudTimerManager.ResetTimer(resetFixedTimerResponse, FixedTimerID, FixedTimerDuration, false);
    }

    /// <summary>
    /// Same as the zero-argument reset, but the caller chooses fromStart.
    /// </summary>
    public void resetFixedLengthTimer(bool fromStart)
    {
        StopCoroutine("FixedTimerCounter");
        CloudTimerManager.ResetTimer(resetFixedTimerResponse, FixedTimerID, FixedTimerDuration, fromStart);
    }

    /// <summary>
    /// Shared callback for both fixed-timer resets. It restarts the local count from whatever the
    /// server reports.
    /// </summary>
    public void resetFixedTimerResponse(LogEventResponse response)
    {
        GSData data = response.ScriptData;

        FixedLengthTimer.text = data.GetInt("remainingSeconds").Value.ToString();
        FixedLengthTimerSeconds = data.GetInt("remainingSeconds").Value;
        StartCoroutine("FixedTimerCounter");
    }

    public void resetInteractiveTimer()
    {
        StopCoroutine("InteractiveTimerCounter");
        CloudTimerManager.ResetTimer(resetInteractiveTimerResponse, InteractiveTimerID, InteractiveTimerDuration, false);
    }

    public void resetInteractiveTimerResponse(LogEventResponse response)
    {
        GSData data = response.ScriptData;

        InteractiveTimer.text = data.GetInt("remainingSeconds").Value.ToString();
        InteractiveTimerSeconds = data.GetInt("remainingSeconds").Value;
        StartCoroutine("InteractiveTimerCounter");
    }
    public void getFixedTimerRemainingSeconds()
    {
        CloudTimerManager.GetTimerRemainingSeconds(getFixedTimerRemainingSecondsResponse, FixedTimerID);
    }

    /// <summary>
    /// Resyncs the fixed timer with the server. If the server reports 0 or less, the timer is reset
    /// with fromStart true instead of displaying that value. Otherwise the local count restarts
    /// from the reported seconds.
    /// </summary>
    public void getFixedTimerRemainingSecondsResponse(LogEventResponse response)
    {
        GSData data = response.ScriptData;

        string timerID = data.GetString("timerID");

        StopCoroutine("FixedTimerCounter");

        FixedLengthTimerSeconds = data.GetInt("remainingSeconds").Value;
        Debug.Log(response.RequestId + " TimerID: " + timerID + " remainingSeconds: " + FixedLengthTimerSeconds);
        if(FixedLengthTimerSeconds <= 0)
        {
            resetFixedLengthTimer(true);
        }
        else
        {
            FixedLengthTimer.text = FixedLengthTimerSeconds.ToString();
            StartCoroutine("FixedTimerCounter");
        }
    }

    public void getInteractiveTimerRemainingSeconds()
	{
		CloudTimerManager.GetTimerRemainingSeconds(getInteractiveTimerRemainingSecondsResponse, InteractiveTimerID);
	}

    /// <summary>
    /// The local count ends only on an exact 0, so the counter is restarted here only when the
    /// value is positive. A value of zero is still displayed.
    /// </summary>
    public void getInteractiveTimerRemainingSecondsResponse(LogEventResponse response)
    {
        GSData data = response.ScriptData;
        InteractiveTimerSeconds = data.GetInt("remainingSeconds").Value;
        StopCoroutine("InteractiveTimerCounter");
        InteractiveTimer.text = InteractiveTimerSeconds.ToString();
        if(InteractiveTimerSeconds > 0)
        {
            StartCoroutine("InteractiveTimerCounter");
        }
    }

    /// <summary>
    /// Each second it decrements and displays the count. On reaching exactly 0 it stops itself and
    /// requests a server reset, and the reset callback starts it again.
    /// </summary>
    IEnumerator FixedTimerCounter()
    {
        while(true)
        {
            yield return new WaitForSeconds(1.0f);
            FixedLengthTimerSeconds--;
            FixedLengthTimer.text = FixedLengthTimerSeconds.ToString();
            if(FixedLengthTimerSeconds == 0)
            {
                StopCoroutine("FixedTimerCounter");
                resetFixedLengthTimer();
            }
        }
    }
    /// <summary>
    /// Like FixedTimerCounter, but at 0 it only stops, leaving the timer at zero until it is reset
    /// or queried again.
    /// </summary>
    IEnumerator InteractiveTimerCounter()
    {
        while(true)
        {
            yield return new WaitForSeconds(1.0f);
            InteractiveTimerSeconds--;
            InteractiveTimer.text = InteractiveTimerSeconds.ToString();
            if(InteractiveTimerSeconds == 0)
            {
                StopCoroutine("InteractiveTimerCounter");
            }
        }
    }

}
