/*
 * Shows a tutorial step: on enable it optionally fades its canvas in, starts its animated
 * controllers and reports relatedTutorialAction to the tutorial manager, at once or after a delay.
 * Stopping, whether called directly, through OnDisable or after FadeAndStop's wait and fade-out,
 * halts the controllers, reports onStopTutorialAction and then destroys or deactivates the object.
 * A step whose stop action is TURN_OFF_TUTORIAL also sends the tutorialFinished analytics event
 * and opens the login panel when enabled. RelatedAC checks whether a controller's animation has
 * reached a required progress.
 */
using UnityEngine;

[System.Serializable]
public class RelatedAC
{
    public AnimatedElementController relatedController;
    public float advanceNeeded;

    /// <summary>
    /// A missing controller counts as ready; otherwise progress must reach advanceNeeded, e.g. 0.5
    /// passes at 0.5 or more.
    /// </summary>
    public bool IsRelatedControllerReady()
    {
        if (relatedController != null)
        {
            return (relatedController.GetAnimationProgress() >= advanceNeeded);
        }
        return true;
    }
}
public class TutorialCanvas : MonoBehaviour
{
    public TutorialActions relatedTutorialAction;
    public TutorialActions onStopTutorialAction;
    public AnimatedElementController[] animatedControllers;
    public CanvasGroup canvasGroup;
    public bool isAnimating;


    public float fadeDuration = 0.5f;
    /// <summary>
    /// Alpha change per second, recomputed as 1 / fadeDuration at each fade; 0.5 s gives 2.
    /// </summary>
    private float fadeSpeed = 1;

    public bool fadeInBeforePlay = true;
    public bool autoPlayOnEnable = true;
    public bool autoDestroyAfterStop = true;
    public float delayBeforeSendingRelatedAction;
    public float delayToFadeOutAndStop = 3;
    public bool shouldSendRelatedTutorialAction = true;
    public GameSparksDeviceLogin gamesparksDeviceLogin;
    void OnEnable()
    {
        if (onStopTutorialAction.Equals(TutorialActions.TURN_OFF_TUTORIAL))
        {
            if (gamesparksDeviceLogin == null)
            {
                // Falls back to a scene search when none is assigned; if still none is found, the
                // analytics event and login panel are skipped.
                gamesparksDeviceLogin = GameObject.FindObjectOfType<GameSparksDeviceLogin>();
            }
            if (gamesparksDeviceLogin != null) {
                ServiceLocator.AnalyticsDispatcher.DispatchAnalytics("tutorialFinished");
                gamesparksDeviceLogin.ShowLoginPanel();
                if (ABTest_SkipTutorial.flag)
                {
                    ServiceLocator.tutorialManager.skipButton.SetActive(false);
                }
            }
        }
        if (autoPlayOnEnable)
        {
            if (fadeInBeforePlay)
            {
                FadeAndPlay();
            }
            else
            {
                Play();
            }
        }
    }

    void OnDisable()
    {
        // Any disable counts as stopping, so onStopTutorialAction is reported even when other code
        // hides the canvas.
        StopAllCoroutines();
        Stop();
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    public void Play()
    {
        if (canvasGroup != null)
        {
            // Forces full alpha because the fade loop can end slightly above 1, or not run when
            // Play is called directly.
            canvasGroup.alpha = 1;
        }
        isAnimating = true;
        for (int i = 0; i < animatedControllers.Length; i++)
        {
            animatedControllers[i].SwitchAnimation(true);
        }

        if (shouldSendRelatedTutorialAction)
        {
            if (delayBeforeSendingRelatedAction > 0)
            {
                StartCoroutine("ReportActionAfterDelay");
            }
            else
            {
                ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(relatedTutorialAction);
            }
        }
    }

    System.Collections.IEnumerator ReportActionAfterDelay()
    {
        yield return new WaitForSeconds(delayBeforeSendingRelatedAction);
        ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(relatedTutorialAction);
    }

    public void Stop()
    {
        for (int i = 0; i < animatedControllers.Length; i++)
        {
            animatedControllers[i].SwitchAnimation(false);
        }

        isAnimating = false;
        ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(onStopTutorialAction);
        if (autoDestroyAfterStop)
        {
            // Destroyed 0.1 s later, or only deactivated when autoDestroyAfterStop is false.
            Destroy(gameObject, 0.1f);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void FadeAndStop()
    {
        StartCoroutine("FadeAndStopRoutine");
    }

    public void FadeAndPlay()
    {
        StartCoroutine("FadeAndPlayRoutine");
    }

    System.Collections.IEnumerator FadeAndPlayRoutine()
    {
        // Without a canvas group the fade is skipped and Play runs at once.
        if (canvasGroup != null)
        {
            fadeSpeed = 1.0f / fadeDuration;
            canvasGroup.alpha = 0;
            float fadeProgress = 0;
            while (fadeProgress < 1)
            {
                // At 60 fps with fadeDuration 0.5, each frame adds about 0.033, so the fade lasts
                // about 30 frames.
                fadeProgress += Time.deltaTime * fadeSpeed;
                canvasGroup.alpha = fadeProgress;
                yield return 0;
            }
        }
        Play();
    }

    System.Collections.IEnumerator FadeAndStopRoutine()
    {
        if (canvasGroup != null)
        {
            fadeSpeed = 1.0f / fadeDuration;
            canvasGroup.alpha = 1;
            // Holds full alpha for delayToFadeOutAndStop seconds before fading out; with no canvas
            // group neither the wait nor the fade happens and Stop runs at once.
            float tutorialWait = delayToFadeOutAndStop;
            while (tutorialWait > 0)
            {
                tutorialWait -= Time.deltaTime;
                yield return 0;
            }
            float fadeProgress = 1;
            while (fadeProgress > 0)
            {
                fadeProgress -= Time.deltaTime * fadeSpeed;
                canvasGroup.alpha = fadeProgress;
                yield return 0;
            }
        }
        Stop();
    }
}
