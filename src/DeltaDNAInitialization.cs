/*
 * Sets the client version and starts the DeltaDNA SDK in Awake. The environment key and the
 * collect and engage URLs come from the inspector.
 */
using UnityEngine;
using DeltaDNA;

public class DeltaDNAInitialization : MonoBehaviour
{
    [SerializeField]
    private string ENVIRONMENT_KEY = string.Empty;
    [SerializeField]
    private string COLLECT_URL = string.Empty;
    [SerializeField]
    private string ENGAGE_URL = string.Empty;

    private void Awake()
    {
        //Initialize DeltaDNA analytic system
        DDNA.Instance.ClientVersion = "1.0.0";
        DDNA.Instance.StartSDK(ENVIRONMENT_KEY, COLLECT_URL, ENGAGE_URL);
    }
}
