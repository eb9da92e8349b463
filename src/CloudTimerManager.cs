/*
 * Wraps GameSparks LogEvent requests for server-side timers and the last login time. Each request
 * method sets an event key and its attributes, then passes the caller's callback to Send, so the
 * result arrives later as a LogEventResponse. Timers are identified by timerID. InitTimer starts
 * one with a length in seconds, ResetTimer changes that length, and GetTimerRemainingSeconds asks
 * how much time is left. GetLastLoginTimeResponse and TimerResponseDebug are ready-made callbacks
 * that read the response's script data and log it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public static class CloudTimerManager
{
    public static void InitTimer(Action<LogEventResponse> callbackResponse, string timerID, int timerSecondsDuration)
    {
        new LogEventRequest().SetEventKey("SET_TIMER_START_POINT")
            .SetEventAttribute("timerID", timerID)
            .SetEventAttribute("timerLength", timerSecondsDuration)
            .Send(callbackResponse);
    }

    public static void ResetTimer(Action<LogEventResponse> callbackResponse, string timerID, int timerSecondsDuration, bool shouldResetFromStartingPoint = false)
    {
        new LogEventRequest().SetEventKey("RESET_TIMER_LENGTH")
            .SetEventAttribute("timerID", timerID)
            .SetEventAttribute("timerLength", timerSecondsDuration)
            .SetEventAttribute("shouldResetLastPoint", shouldResetFromStartingPoint ? "true" : string.Empty)
            .Send(callbackResponse);
    }

    public static void GetTimerRemainingSeconds(Action<LogEventResponse> callbackResponse, string timerID)
    {
        new LogEventRequest().SetEventKey("GET_TIMER_REMAINING_TIME").SetEventAttribute("timerID", timerID).Send(callbackResponse);
    }

    public static void GetLastLoginTime(Action<LogEventResponse> callbackResponse)
    {
        new LogEventRequest().SetEventKey("GET_LAST_LOGIN_TIME").Send(callbackResponse);
    }

    public static void GetLastLoginTimeResponse(LogEventResponse response)
    {
        if (!response.HasErrors)
        {
            GSData scriptData = response.ScriptData;
            
            int lastLogin;

            // lastLoginTime may be missing from the script data; in that case -1 marks that no
            // value came back.
            if (scriptData.GetInt("lastLoginTime") != null)
            {
                lastLogin = scriptData.GetInt("lastLoginTime").Value;
            }
            else
            {
                lastLogin = -1;
            }

            // serverTimeNow is read with .Value and no null check, so a response without it
            // throws.
            int serverTimeNow = scriptData.GetInt("serverTimeNow").Value;

            Debug.Log(response.RequestId + " LastLogin: " + lastLogin + " Server time: " + serverTimeNow);
        }
        else
        {
            Debug.Log("Errors: " + response.Errors);
        }
    }

    public static void TimerResponseDebug(LogEventResponse response)
    {
        GSData scriptData = response.ScriptData;

        // ScriptData is converted through JSON into a plain dictionary; remainingSeconds is a number there.
        var jsonToGSData = GSJson.From(scriptData.JSON) as IDictionary<string, object>;

        string timerIDReceived = jsonToGSData["timerID"] as string;
        // Convert.ToInt32 accepts whichever numeric type the JSON parse produced, such as long or
        // double.
        int remainingSecondsReceived = Convert.ToInt32(jsonToGSData["remainingSeconds"]);

        Debug.Log(response.RequestId + " TimerID: " + timerIDReceived + " remainingSeconds: " + remainingSecondsReceived);
    }
}
