using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuV2 : MonoBehaviour {

    // Keep a result copy to avoid requesting it multiple times (once in each component)
    private IHudMainMenu model;
    
    // Invocations from outside the class might happen before the script gets compiled or
    // initialized, in which case we need to cache them.
    static bool mustRedraw = false, mustReloadName;

    /// <summary>
    /// Forced onto the tutorial in Awake only when above zero and the tutorial is unfinished. Zero
    /// leaves the saved step alone.
    /// </summary>
    public int tutorialNeededStep;
    
    private void Awake()
    {
        model = GetComponent<HudMainMenuInspectorV2>();
        foreach (HudMainMenuComponent component in Resources.FindObjectsOfTypeAll<HudMainMenuComponent>())
        {
            component.SetHudMainMenuModel(model);
        }
        Debug.LogFormat("Main Menu Awake with player level:{0}", ServiceLocator.SaveSystem.GetPlayerLevel());
        // Players past level 1 have the tutorial marked finished. This runs before the completion
        // check, so that check sees the finished state.
        if (ServiceLocator.SaveSystem.GetPlayerLevel() > 1)
        {
            ServiceLocator.tutorialManager.SetTutorialAsFinished();
        }
        
        if (!ServiceLocator.SaveSystem.IsTutorialCompleted())
        {
            if (ServiceLocator.NeedsRealTutorialManager()) {
                ServiceLocator.CreateRealTutorialManager ();
            }
            if (tutorialNeededStep > 0)
            {
                ServiceLocator.tutorialManager.SetTutorialStep(tutorialNeededStep);
            }
        }
    }

    // Use this for initialization
    void Start () {
        model = GetComponent<HudMainMenuInspectorV2>();
        foreach (HudMainMenuComponent component in Resources.FindObjectsOfTypeAll<HudMainMenuComponent>())
        {
            component.SetHudMainMenuModel(model);
        }
        // Reported on every Start, unlike MainMenu. It uses tutorialManager even when the tutorial
        // is completed.
        ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.SHOW_MAIN_MENU);
    }

    /// <summary>
    /// A later call without the flag clears a pending name reload that has not run yet.
    /// </summary>
    public static void UpdateUI(bool _mustReloadName = false) {
        mustRedraw = true;
        mustReloadName = _mustReloadName;
    }

	// Update is called once per frame
	void Update () {
        // Both static flags are consumed at most once per frame, by whichever instance updates
        // first.
        if (mustReloadName)
        {
            mustReloadName = false;
            model.LoadPlayerName();
        }
        if (mustRedraw) {
            mustRedraw = false;
            model.redraw = true;
        }
	}
}
