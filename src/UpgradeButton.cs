/*
 * A card upgrade button tied to a main-menu model. SetIndex picks the card from the model's
 * selected or available AI list, and the button is enabled only when that card can be upgraded. A
 * click upgrades through hudOutput if the button is interactable, refreshes the button state and
 * sets the model's redraw flag. The model must be set before SetIndex.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpgradeButton : HudMainMenuComponent, IPointerClickHandler
{
    private IHudMainMenu model;
    
    public int id;
    public int index;
    public bool inDeck;
    public HudMainMenuOutput hudOutput;

    private Button _button;
    private CardData card;

    /// <summary>
    /// Looks up the Button on first use and caches it, so callers need no setup step before using
    /// it.
    /// </summary>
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
            hudOutput.UpgradeCard(_index, this.card, this.inDeck);
            ButtonStatusUpdate();
        }
    }
    
    public void ButtonStatusUpdate()
    {
        if(card != null){
            // Upgradable means enough collected cards for the next level, a level below the
            // maximum and enough player coins. With no card assigned, the button state is left
            // unchanged.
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

    public void SetInteractable(bool _status)
    {
        button.interactable = _status;
    }

    public override void SetHudMainMenuModel(IHudMainMenu hudModel)
    {
        model = hudModel;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Upgrades the card at the index stored by SetIndex, then asks the model to redraw even if
        // nothing changed.
        UpgradeCard(index);
        model.redraw = true;
    }
}
