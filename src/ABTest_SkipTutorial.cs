/*
 * Asks DeltaDNA once, on Start, for the "login_screen" engagement and copies the returned
 * "hasSkipButton" parameter into the static flag for other code to read. The object is kept across
 * scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DeltaDNA;

public class ABTest_SkipTutorial : MonoBehaviour
{
    /// <summary>
    /// Stays false until the engagement response arrives with "hasSkipButton". The callback runs
    /// later, so any read before then sees the default.
    /// </summary>
    public static bool flag;
    private static System.Action<Dictionary<string, object>> ps;

    // Start is called before the first frame update
    void Start()
    {
        GetTest();
        DontDestroyOnLoad(this.gameObject);
    }

    void GetTest()
    {
        Engagement engagement = new Engagement("login_screen");
        engagement.AddParam("decision_loginScreen", 1);

        DDNA.Instance.RequestEngagement(engagement, response =>
        {
            IDictionary<string, object> test = response;
            foreach(KeyValuePair<string, object> kvp in test["parameters"] as IDictionary<string, object>)
            {
                if (kvp.Key.Equals("hasSkipButton"))
                {
                    Debug.Log("VALUE!!! " + kvp.Value);
                    // bool.Parse accepts only "true" or "false", in any letter case. Any other
                    // value throws inside the callback.
                    flag = bool.Parse(kvp.Value.ToString());
                    Debug.Log("Test Flag: " + flag);
                }
            }
        });
    }
}
