using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skip button of the tutorial (shown to the A/B test group with ABTest_SkipTutorial.flag): added
/// beside the real TutorialManager, it makes the "SkipTutorialCanvas" button (the prefab of that
/// name in Resources, or a plain button) and hands it to the manager as skipButton. Pressing it
/// marks the tutorial as finished and skipped ("Skipped" = 1 keeps the tutorial updater from
/// showing the results) and leaves a running tutorial match for the menu.
/// </summary>
public class SkipTutorial : MonoBehaviour
{
    private TutorialManager tutorialManager;

    public void Initialize()
    {
        tutorialManager = GetComponent<TutorialManager>();

        GameObject skipButton;
        GameObject prefab = Resources.Load<GameObject>("SkipTutorialCanvas");
        if (prefab != null)
        {
            skipButton = Instantiate(prefab);
            skipButton.name = "SkipTutorialCanvas";
        }
        else
        {
            skipButton = new GameObject("SkipTutorialCanvas");
            skipButton.AddComponent<Button>();
        }
        DontDestroyOnLoad(skipButton);
        skipButton.GetComponentInChildren<Button>().onClick.AddListener(Skip);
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
            ScreenManager.StartChangeToScreenGroup(GameScreenGroup.MenuScreens);
        }
    }
}
