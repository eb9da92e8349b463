using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {

    // Keep a result copy to avoid requesting it multiple times (once in each component)
    private IHudMainMenu model;
    
    // Invocations from outside the class might happen before the script gets compiled or
    // initialized, in which case we need to cache them.
    static bool mustRedraw = false;
    
    /// <summary>
    /// FindObjectsOfTypeAll also returns inactive objects, so hidden HudMainMenuComponents get the
    /// model too.
    /// </summary>
    private void Awake()
    {
        model = GetComponent<HudMainMenuInspector>();
        foreach (HudMainMenuComponent component in Resources.FindObjectsOfTypeAll<HudMainMenuComponent>())
        {
            component.SetHudMainMenuModel(model);
        }
    }

	// Use this for initialization
	void Start () {
        // Repeats the Awake binding, so components that exist only by Start also receive the
        // model.
        model = GetComponent<HudMainMenuInspector>();
        foreach (HudMainMenuComponent component in Resources.FindObjectsOfTypeAll<HudMainMenuComponent>())
        {
            component.SetHudMainMenuModel(model);
        }

        // The tutorial manager is created only while the tutorial is unfinished, and before the
        // main-menu action is reported.
        if (!ServiceLocator.SaveSystem.IsTutorialCompleted()) {
            if (ServiceLocator.NeedsRealTutorialManager()) {
                ServiceLocator.CreateRealTutorialManager ();
            }
            ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction (TutorialActions.SHOW_MAIN_MENU);
        }
    }

    public static void UpdateUI() {
        mustRedraw = true;
    }

	// Update is called once per frame
	void Update () {
        // The static flag lets UpdateUI be called without an instance. The redraw is applied here
        // on the next frame.
        if (mustRedraw) {
            mustRedraw = false;
            model.redraw = true;
        }
	}
}
