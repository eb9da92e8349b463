using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skip button of the tutorial (shown to the A/B test group with ABTest_SkipTutorial.flag): added
/// beside the real TutorialManager, it makes the "SkipTutorialCanvas" button from the prefab of that
/// name in Resources and hands it to the manager as skipButton. Pressing it
/// marks the tutorial as finished and skipped ("Skipped" = 1 keeps the tutorial updater from
/// showing the results) and leaves a running tutorial match for the menu, its connection made real
/// again by the canvas's PopUpDestroy.
/// </summary>
public class SkipTutorial : MonoBehaviour
{
    private TutorialManager tutorialManager;

    public void Initialize()
    {
        tutorialManager = GetComponent<TutorialManager>();

        GameObject skipButton = Instantiate(Resources.Load<GameObject>("SkipTutorialCanvas"));
        skipButton.name = "SkipTutorialCanvas";
        DontDestroyOnLoad(skipButton);
        skipButton.GetComponentInChildren<Button>().onClick.AddListener(Skip);
        skipButton.GetComponent<PopUpDestroy>().canvas = skipButton;
        tutorialManager.skipButton = skipButton;
    }

    public void Skip()
    {
        PlayerPrefs.SetInt("Skipped", 1);
        tutorialManager.skipButton.SetActive(false);
        tutorialManager.SetTutorialAsFinished();
        if (tutorialManager.IsTutorialGameplayRunning())
        {
            tutorialManager.SetTutorialGameplay(false);
            // The match's mock connection goes back to the real one for the next battle (the pop-up for leaving the
            // tutorial, on the skip canvas).
            tutorialManager.skipButton.GetComponent<PopUpDestroy>().Destroy();
            ScreenManager.StartChangeToScreenGroup(GameScreenGroup.MenuScreens);
        }
    }
}
