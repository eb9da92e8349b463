/*
 * Shows one tutorial overlay canvas in the menus for each tutorial step. OnTutorialChanged reads
 * the current step from ServiceLocator.tutorialManager, stops the canvas now shown, finds the
 * canvas whose relatedTutorialAction matches the step's action, and activates it. Some steps also
 * update the HUD first. While a LoginPanelData object is active in the hierarchy, showing is
 * deferred to a coroutine. Both stop methods cancel that coroutine by name, so a deferred canvas
 * cannot appear after a later step has taken over.
 */
using UnityEngine;
using System.Collections;

public class TutorialMenuManager : MonoBehaviour {
    /// <summary>
    /// Searched in order, and the first entry matching an action wins. An action with no entry
    /// shows nothing.
    /// </summary>
    public TutorialCanvas[] allTutoriaCanvas;
    private TutorialCanvas currentTutorialCanvas;
    public HudMainMenuOutputV2 hud;
    /// <summary>
    /// Cached after the first successful find. While no panel exists, each ShowTutorialCanvas call
    /// searches the scene again.
    /// </summary>
    LoginPanelData loginPanel;
    public TutorialCanvas CurrentTutorialCanvas{
        get{
            return currentTutorialCanvas;
        }
    }

    void OnEnable(){
        // Subscribed in OnEnable and removed in OnDisable, so this component receives tutorial
        // events only while enabled.
        TutorialManager.OnTutorialChanged += OnTutorialChanged;
        TutorialManager.OnTutorialFinished += OnTutorialFinished;
    }


    void OnDisable(){
        TutorialManager.OnTutorialChanged -= OnTutorialChanged;
        TutorialManager.OnTutorialFinished -= OnTutorialFinished;
    }

    void ShowTutorialCanvas(int index)
    {
        if (loginPanel == null) {
            loginPanel = GameObject.FindObjectOfType<LoginPanelData>();
        }
        if (loginPanel != null && loginPanel.gameObject.activeInHierarchy) {
            // Started by string name so that StopCoroutine("WaitForLoginPanel") in the stop
            // methods can cancel it. Only one argument can be passed this way, which is why the
            // index is the single parameter.
            StartCoroutine ("WaitForLoginPanel", index);
            return;
        }
        // An index of -1 from GetTutorialRelatedIndex lands here and shows nothing. Every caller
        // has already stopped the previous canvas, so currentTutorialCanvas is then null.
        if(index >= 0 && index < allTutoriaCanvas.Length)
        {
            currentTutorialCanvas = allTutoriaCanvas[index];
            currentTutorialCanvas.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only started when loginPanel was found active. It polls once per frame and then shows the
    /// canvas with the same bounds check as ShowTutorialCanvas.
    /// </summary>
    IEnumerator WaitForLoginPanel(int index){
        while (loginPanel.gameObject.activeInHierarchy) {
            yield return 0;
        }
         if(index >= 0 && index < allTutoriaCanvas.Length)
        {
            currentTutorialCanvas = allTutoriaCanvas[index];
            currentTutorialCanvas.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns the first matching slot, or -1 so that ShowTutorialCanvas skips showing anything.
    /// </summary>
    int GetTutorialRelatedIndex(TutorialActions relatedAction)
    {
        for(int i = 0; i < allTutoriaCanvas.Length; i++)
        {
            if(allTutoriaCanvas[i].relatedTutorialAction == relatedAction)
                return i;
        }
        return -1;
    }

    void OnTutorialFinished()
    {
        // Cancels any pending deferred show before hiding the canvas at once, with no fade.
        StopAllCoroutines();
        StopCurrentTutorialIfAnyWithoutFade();
    }

    void OnTutorialChanged() {
        TutorialStep tutorialStep = ServiceLocator.tutorialManager.GetCurrentTutorialStep();
        // A null step, as MockTutorialManager returns, does nothing. Actions without a case below
        // leave the current canvas on screen.
        if (tutorialStep != null) {Debug.LogFormat("actionToComplete:{0} ", tutorialStep.actionToComplete);
            switch(tutorialStep.actionToComplete) {
                case TutorialActions.SHOW_HERO_SELECTION_TUTORIAL:
                    StopCurrentTutorialIfAny();
                    int index = GetTutorialRelatedIndex(tutorialStep.actionToComplete);
                    ShowTutorialCanvas(index);
                    break;
                case TutorialActions.SHOW_SELECT_HERO_CARD_TUTORIAL:
                    // Sets the card database's character to 4 and refreshes the HUD selection
                    // before this step's canvas is shown.
                    ServiceLocator.cardDatabase.ChangeCharacter(4);
                    hud.UpdateCharacterSelection();
                    StopCurrentTutorialIfAny();
                    index = GetTutorialRelatedIndex(tutorialStep.actionToComplete);
                    ShowTutorialCanvas(index);
                    break;
                case TutorialActions.GO_TO_MAINMENU:
                    StopCurrentTutorialIfAny();
                    hud.TutorialLockAllAIs(true);
                    index = GetTutorialRelatedIndex(tutorialStep.actionToComplete);
                    ShowTutorialCanvas(index);
                    break;
                case TutorialActions.GO_TO_MATCHMAKING:
                    StopCurrentTutorialIfAny();
                    index = GetTutorialRelatedIndex(tutorialStep.actionToComplete);
                    ShowTutorialCanvas(index);
                    break;
                case TutorialActions.SHOW_INVENTORY_SELECTION_TUTORIAL:
                    StopCurrentTutorialIfAny();
                    index = GetTutorialRelatedIndex(tutorialStep.actionToComplete);
                    ShowTutorialCanvas(index);
                    break;
                case TutorialActions.SHOW_TROOPS_SELECTION:
                    StopCurrentTutorialIfAny();
                     hud.UpdateAvailableAis();
                    hud.TutorialLockAllAIs(false);
                    index = GetTutorialRelatedIndex(tutorialStep.actionToComplete);
                    ShowTutorialCanvas(index);
                    break;
                case TutorialActions.SELECT_LITTLE_BOMBER:
                    StopCurrentTutorialIfAny();
                    // Passes an int rather than the bool used by the other steps, so a different
                    // TutorialLockAllAIs overload runs.
                    hud.TutorialLockAllAIs(1);
                    index = GetTutorialRelatedIndex(tutorialStep.actionToComplete);
                    ShowTutorialCanvas(index);
                    break;
                case TutorialActions.UPGRADE_LITTLE_BOMBER:
                    StopCurrentTutorialIfAny();
                    index = GetTutorialRelatedIndex(tutorialStep.actionToComplete);
                    ShowTutorialCanvas(index);
                    break;
                case TutorialActions.SELECT_USE_IN_BATTLE:
                    StopCurrentTutorialIfAny();
                    index = GetTutorialRelatedIndex(tutorialStep.actionToComplete);
                    ShowTutorialCanvas(index);
                    break;
                case TutorialActions.SWITCH_CARD_IN_DECK:
                    StopCurrentTutorialIfAny();
                    hud.UpdateAvailableAis();
                    hud.TutorialLockAllAIs(true);
                    index = GetTutorialRelatedIndex(tutorialStep.actionToComplete);
                    ShowTutorialCanvas(index);
                    break;
                case TutorialActions.SHOW_MAIN_MENU:
                    StopCurrentTutorialIfAny();
                    index = GetTutorialRelatedIndex(tutorialStep.actionToComplete);
                    ShowTutorialCanvas(index);
                    break;
                case TutorialActions.FINISH_TUTORIAL:
                    StopCurrentTutorialIfAny();
                    index = GetTutorialRelatedIndex(tutorialStep.actionToComplete);
                    ShowTutorialCanvas(index);
                    hud.UpdateAvailableAis();

                    // GameObject.Find only returns active objects, so it gives null once the
                    // canvas is already hidden; hence the check.
                    GameObject skipTutorialButton = GameObject.Find("SkipTutorialCanvas");
                    if (skipTutorialButton != null)
                        skipTutorialButton.SetActive(false);
                    break;
                // Hides the current canvas and shows no new one.
                case TutorialActions.TURN_OFF_TUTORIAL:
                    StopCurrentTutorialIfAny();
                    hud.UpdateAvailableAis();
                    break;
                // During placement the current canvas is removed at once with no new one.
                // TutorialPlaceUnitsSystemUIManager reports PLACE_UNIT and PLACE_PLAYER while
                // showing its own canvases.
                case TutorialActions.PLACE_UNIT:
                case TutorialActions.PLACE_PLAYER:
                    StopCurrentTutorialIfAnyWithoutFade();
                    break;
            }
        }
    }

    /// <summary>
    /// Clearing the field after FadeAndStop makes a second call do nothing. The coroutine is
    /// stopped first, so a deferred show cannot bring a canvas back afterwards.
    /// </summary>
    void StopCurrentTutorialIfAny()
    {
        StopCoroutine("WaitForLoginPanel");
        if(currentTutorialCanvas != null)
        {
            currentTutorialCanvas.FadeAndStop();
            currentTutorialCanvas = null;
        }
    }

    void StopCurrentTutorialIfAnyWithoutFade(){
        StopCoroutine("WaitForLoginPanel");
        if(currentTutorialCanvas != null) {
            currentTutorialCanvas.Stop();
            currentTutorialCanvas = null;
        }
    }
}
