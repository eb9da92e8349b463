/*
 * Follows the same upgrade flow as UpgradeButton, but through HudMainMenuOutputV2. After a
 * successful upgrade it also refreshes the AI info panel, sends an analytics event with the card
 * name and level, and writes a log line. A click on index 0 while the tutorial waits for
 * SELECT_LITTLE_BOMBER advances the tutorial whether or not an upgrade happened.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpgradeButtonV2 : HudMainMenuComponent, IPointerClickHandler
{
    private IHudMainMenu model;
    
    public int id;
    public int index;
    public bool inDeck;
    public HudMainMenuOutputV2 hudOutput;

    private Button _button;
    private CardData card;

    public Button button
    {
        get
        {
            if (_button == null)
            {
                _button = GetComponent<Button>();
            }

            return (_button);
        }
    }

    public void SetIndex(int _id, bool _inDeck, int _index)
    {
        id = _id;
        inDeck = _inDeck;
        index = _index;
        // When inDeck is true the card comes from selectedAIs, otherwise from availableAIs; _index
        // must be valid for the chosen list.
        if (inDeck)
            card = model.selectedAIs[_index];
        else
            card = model.availableAIs[_index];
        ButtonStatusUpdate();
    }

    public void UpgradeCard(int _index)
    {
        if (button.IsInteractable())
        {
            // The status check, info panel, analytics and log all run after the upgrade call, so
            // they read the card as it stands after that call.
            hudOutput.UpgradeCard(_index, this.card, this.inDeck);
            ButtonStatusUpdate();
            hudOutput.UpdateInfoPanelForAis(_index, this.inDeck);
            ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<int>("DeckCardUpgraded", card.name, card.currentLevel);
            
            Debug.Log(card.name + " card upgraded, with current level: " + card.currentLevel);
        }

        // Checks the stored index rather than the _index argument; OnPointerClick passes the same
        // value, so both agree for clicks.
        if (index == 0 && ServiceLocator.tutorialManager.GetCurrentTutorialAction() ==
            TutorialActions.SELECT_LITTLE_BOMBER) {
            ServiceLocator.tutorialManager.TryToAdvanceTutorialWithAction (TutorialActions.SELECT_LITTLE_BOMBER);
        }
    }

    public void SetInteractable(bool _status)
    {
        button.interactable = _status;
    }
    
    public void ButtonStatusUpdate()
    {
        if(card != null){
            // The button is enabled only when all three upgrade conditions hold; a null card
            // leaves the state unchanged.
            if(card.collectables >= card.NextLevelCards && card.currentLevel < card.MaxLevel && model.playerCoins >= card.NextLevelCoins)
            {
                button.interactable = true;
            }
            else
            {
                button.interactable = false;
            }
        }
    }

    public override void SetHudMainMenuModel(IHudMainMenu hudModel)
    {
        model = hudModel;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        UpgradeCard(index);
        model.redraw = true;
    }
}
