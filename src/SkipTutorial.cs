using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skip button of the tutorial (shown to the A/B test group with ABTest_SkipTutorial.flag): added
/// beside the real TutorialManager, it makes the "SkipTutorialCanvas" button from the prefab of that
/// name in Resources and hands it to the manager as skipButton. Pressing it
/// marks the tutorial as finished and skipped ("Skipped" = 1 keeps the tutorial updater from
/// showing the results), redraws the menu (its inventory grid is drawn once the tutorial is over),
/// gives back the real connection a tutorial match of this session left as a mock (the canvas's
/// PopUpDestroy) and leaves a running tutorial match for the menu.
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
        MainMenuV2.UpdateUI();
        // Where a tutorial match of this session left its mock connection, the pop-up for leaving the tutorial, on the
        // skip canvas, gives the next battle the real one.
        tutorialManager.skipButton.GetComponent<PopUpDestroy>().Destroy();
        if (tutorialManager.IsTutorialGameplayRunning())
        {
            tutorialManager.SetTutorialGameplay(false);
            ScreenManager.StartChangeToScreenGroup(GameScreenGroup.MenuScreens);
        }
    }
}
