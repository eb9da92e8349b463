/*
 * Sends the "UpdateButtonPressed" analytics event each time it is called.
 */
using UnityEngine;

public class UpdateButtonAnalytic : MonoBehaviour
{
    public void SubmitUpdateButtonAnalytic()
    {
        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics("UpdateButtonPressed");
    }
}
