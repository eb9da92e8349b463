/*
 * Counts the AIs killed by the player on the first instance and sends the total as the
 * "AIsKilledByPlayer" event when RecordAnalytics is called. Later copies destroy their own
 * GameObject.
 */
using UnityEngine;

public class AIsKilledCounter : MonoBehaviour
{
    public static AIsKilledCounter instance;

    private int aisCounter;

    // Start is called before the first frame update
    void Start()
    {
        if (instance == null)
        {
            instance = this;
        } else
        {
            Destroy(this.gameObject);
        }

        aisCounter = 0;
    }

    public void IncreaseCounter()
    {
        aisCounter++;
    }

    public void RecordAnalytics()
    {
        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<int>("AIsKilledByPlayer", "aisKilledByPlayer", aisCounter);
    }
}
