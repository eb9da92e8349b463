/*
 * Measures the time from Start until the "MainMenu" scene finishes loading, sorts it into
 * ten-second buckets and sends the bucket as the "loadingToMenu" event. After sending, the object
 * destroys itself. It is kept across scene loads and listens to sceneLoaded while enabled, so it
 * sees the menu scene arrive.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingTimer : MonoBehaviour
{
    public static LoadingTimer instance;

    private System.DateTime initialTime;
    private System.DateTime stopTime;

    private string currentLevel;

    /// <summary>
    /// Adding the handler in OnEnable and removing it in OnDisable stops it from firing once the
    /// object is disabled or destroyed.
    /// </summary>
    private void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }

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

        StartCounting();
    }

    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        if (scene.name.Equals("MainMenu"))
        {
            StopCounting();
        }
    }

    public void StartCounting()
    {
        initialTime = System.DateTime.Now;
    }

    public void StopCounting()
    {
        stopTime = System.DateTime.Now;

        // Both times come from local DateTime.Now, so a clock change during loading shifts the
        // result.
        System.TimeSpan timeSpent = stopTime - initialTime;

        string key = string.Empty;

        // Each bucket ends at its own value and includes that value. For example, 10.0 s gives "up
        // to 10", 10.5 s gives "up to 20", and anything over 100 gives "more than 100".
        if (timeSpent.TotalSeconds <= 10)
        {
            key = "up to 10";
        } else if (timeSpent.TotalSeconds > 10 && timeSpent.TotalSeconds <= 20)
        {
            key = "up to 20";
        }
        else if (timeSpent.TotalSeconds > 20 && timeSpent.TotalSeconds <= 30)
        {
            key = "up to 30";
        }
        else if (timeSpent.TotalSeconds > 30 && timeSpent.TotalSeconds <= 40)
        {
            key = "up to 40";
        }
        else if (timeSpent.TotalSeconds > 40 && timeSpent.TotalSeconds <= 50)
        {
            key = "up to 50";
        }
        else if (timeSpent.TotalSeconds > 50 && timeSpent.TotalSeconds <= 60)
        {
            key = "up to 60";
        }
        else if (timeSpent.TotalSeconds > 60 && timeSpent.TotalSeconds <= 70)
        {
            key = "up to 70";
        }
        else if (timeSpent.TotalSeconds > 70 && timeSpent.TotalSeconds <= 80)
        {
            key = "up to 80";
        }
        else if (timeSpent.TotalSeconds > 80 && timeSpent.TotalSeconds <= 90)
        {
            key = "up to 90";
        }
        else if (timeSpent.TotalSeconds > 90 && timeSpent.TotalSeconds <= 100)
        {
            key = "up to 100";
        } else
        {
            key = "more than 100";
        }

        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<string>("loadingToMenu", "timeToReachLoading", key);
        
        Debug.Log("ANALYTICS RECORDED " + key);
        // The object is destroyed right after sending, so only the first MainMenu load is
        // reported.
        Destroy(this.gameObject);
    }
}
