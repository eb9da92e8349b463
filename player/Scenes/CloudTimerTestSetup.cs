using GameSparks.Api.Requests;
using UnityEngine;

namespace Player
{
    // "CloudTimerTest" (debug scene): CloudTimerTest's two cloud timers, "FixedLengthTimer" (10 s, resets itself at 0) and
    // "InteractiveTimer" (5 s), each with start ("StartFixedTimerButton", "StartInteractiveTimerButton"), reset and query
    // buttons. The device's GameSparks session is open from the start, as the SDK keeps it from the last run.
    public static class CloudTimerTestSetup
    {
        public static void Build()
        {
            new DeviceAuthenticationRequest().SetDisplayName("Rookie").Send(null);
            GameObject canvas = new GameObject("Canvas");
            CloudTimerTest test = canvas.AddComponent<CloudTimerTest>();
            test.FixedLengthTimer = MainMenuSetup.Label(canvas, "FixedLengthTimer", "-");
            test.InteractiveTimer = MainMenuSetup.Label(canvas, "InteractiveTimer", "-");
            test.fixedTimerButton = MainMenuSetup.Button(canvas, "StartFixedTimerButton", "Start fixed", test.SetFixedLengthTimer);
            test.interactiveTimerButton = MainMenuSetup.Button(canvas, "StartInteractiveTimerButton", "Start interactive", test.SetInteractiveTimer);
            MainMenuSetup.Button(canvas, "ResetFixedTimerButton", "Reset fixed", test.resetFixedLengthTimer);
            MainMenuSetup.Button(canvas, "ResetInteractiveTimerButton", "Reset interactive", test.resetInteractiveTimer);
            MainMenuSetup.Button(canvas, "GetFixedTimerButton", "Query fixed", test.getFixedTimerRemainingSeconds);
            MainMenuSetup.Button(canvas, "GetInteractiveTimerButton", "Query interactive", test.getInteractiveTimerRemainingSeconds);
        }
    }
}
