/*
 * Use button for the second main menu output. When its cached Button is interactable, a press
 * closes the new info panel and opens the mode panel for its index. SetHudMainMenuModel is left
 * empty, so the button works only through the hud reference assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HudInventoryUseButtonV2 : HudMainMenuComponent, IPointerDownHandler 
{
    #region Variables

    public int index;
    public bool inDeck;
    private Button _button;
    private Transform parent;
    public HudMainMenuOutputV2 hud;

    #endregion

    public Button button
    {
        get
        {
            if (_button == null)
                _button = this.GetComponent<Button>();

            return _button;
        }
    }

    #region Private 

    /// <summary>
    /// Index comes from the HUD's swapIndex, not from the sibling order.
    /// </summary>
    private void FindMyIndex()
    {
        index = hud.swapIndex;
    }

    #endregion

    #region IPointerDownHandler implementation

    public void OnPointerDown(PointerEventData eventData)
    {
        if (button.IsInteractable())
        {
            hud.ActivateNewInfoPanel(false);
            hud.SelectModePanel(index);
        }

        // This check runs whether or not the button is interactable. Pressing a disabled button
        // still advances the tutorial while it waits for the little bomber upgrade.
        if (ServiceLocator.tutorialManager.GetCurrentTutorialAction() == TutorialActions.UPGRADE_LITTLE_BOMBER)
        {
            ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction(TutorialActions.UPGRADE_LITTLE_BOMBER);
        }
    }

    #endregion

    public void SetInteractable(bool _status)
    {
        button.interactable = _status;
    }

    public override void SetHudMainMenuModel(IHudMainMenu hudModel)
    {
    }
}
