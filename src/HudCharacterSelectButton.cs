/*
 * Turns a click on a character card into a selection by writing this button's index to the model's
 * selectedCharacter and raising redraw, then advances the tutorial if it waits for this button's
 * action.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HudCharacterSelectButton : HudMainMenuComponent, IPointerClickHandler
{
    public int index;
    private IHudMainMenu model;
    public TutorialActions tutorialAction;

    public HudCharacterSelectButton()
    {
        
    }

    public override void SetHudMainMenuModel(IHudMainMenu hudModel)
    {
        this.model = hudModel;
    }

    /// <summary>
    /// model is assigned only in SetHudMainMenuModel, so that call must come before any click.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        model.selectedCharacter = this.index;
        model.redraw = true;

        if (ServiceLocator.tutorialManager.GetCurrentTutorialAction() == tutorialAction)
        {
            ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(tutorialAction);
        }
    }
}
