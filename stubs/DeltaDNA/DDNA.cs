// Stand-in for DeltaDNA's SDK entry point (DDNA): no analytics server here; events are printed, and an engagement's decision
// comes from the setting DELTADNA_ENGAGEMENT_<decision point> ("key=value;key=value", e.g. DELTADNA_ENGAGEMENT_login_screen=
// hasSkipButton=true); without it the decision has no parameters.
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
        /// No engage service is reachable: the campaign's decision is the setting's parameters.
        /// </summary>
        public void RequestEngagement(Engagement engagement, Action<Dictionary<string, object>> callback)
        {
            if (!HasStarted)
            {
                Debug.LogWarning("DeltaDNA: the SDK is not started; engagement " + engagement.DecisionPoint + " dropped");
                return;
            }
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            string setting = Environment.GetEnvironmentVariable("DELTADNA_ENGAGEMENT_" + engagement.DecisionPoint) ?? "";
            foreach (string pair in setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] keyValue = pair.Split(new[] { '=' }, 2);
                parameters[keyValue[0].Trim()] = keyValue.Length > 1 ? keyValue[1].Trim() : "";
            }
            Debug.Log("DeltaDNA engagement: " + engagement.DecisionPoint + " (" + parameters.Count + " parameters)");
            callback(new Dictionary<string, object> { { "parameters", parameters } });
        }
    }
}
