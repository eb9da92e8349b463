// Stand-in for DeltaDNA's SDK entry point (DDNA): no analytics server here; events are printed, engagements get an empty decision.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DeltaDNA
{
    public class DDNA
    {
        static DDNA instance;

        public static DDNA Instance
        {
            get
            {
                if (instance == null)
                    instance = new DDNA();
                return instance;
            }
        }

        public string ClientVersion { get; set; }

        public bool HasStarted { get; private set; }

        public void StartSDK(string envKey, string collectURL, string engageURL)
        {
            HasStarted = true;
            Debug.Log("DeltaDNA started (client version " + ClientVersion + ")");
        }

        public void RecordEvent(GameEvent gameEvent)
        {
            if (!HasStarted)
            {
                Debug.LogWarning("DeltaDNA: the SDK is not started; event " + gameEvent.Name + " dropped");
                return;
            }
            Debug.Log("DeltaDNA event: " + gameEvent.Name);
        }

        /// <summary>
        /// No engage service is reachable, so no campaign decides anything: the answer has empty parameters.
        /// </summary>
        public void RequestEngagement(Engagement engagement, Action<Dictionary<string, object>> callback)
        {
            if (!HasStarted)
            {
                Debug.LogWarning("DeltaDNA: the SDK is not started; engagement " + engagement.DecisionPoint + " dropped");
                return;
            }
            Debug.Log("DeltaDNA engagement: " + engagement.DecisionPoint);
            callback(new Dictionary<string, object> { { "parameters", new Dictionary<string, object>() } });
        }
    }
}
