/*
 * Buys one copy of a card from the shop when the player has enough coins and hud.cardPurchased
 * still has stock at index. It lowers that stock, adds a collectable and saves the card's id,
 * collectables and level. It then charges the shop cost, refreshes the available list and sets
 * model.redraw so the menu redraws.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HudShopButtonV2 : HudMainMenuComponent, IPointerClickHandler
{
    #region Variables

    public int cardIndex;
    public HudMainMenuOutputV2 hud;
    public Image buttonAlpha;
    public int index = 1;
    private Button _button;

    IHudMainMenu model;
    CardDatabase cardDB;
    /// <summary>
    /// Card being bought, kept between the collectable increment and the save call.
    /// </summary>
    CardData card;
    #endregion

    #region external
    public Button button
    {
        get
        {
            if (_button == null)
            {
                _button = this.GetComponent<Button>();
            }

            return _button;
        }
    }
    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
	{
        cardDB = ServiceLocator.cardDatabase;
    }

    public override void SetHudMainMenuModel(IHudMainMenu hudModel)
    {
        model = hudModel;
    }

    #region IPointerClickHandler implementation

    public void OnPointerClick(PointerEventData eventData)
    {
        // Equal coins are enough here, so 100 coins buy a card whose shop cost is 100. The cost is
        // asked for again when charging, using the same card index.
        if (model.playerCoins >= cardDB.GetShopCostForCard(cardIndex) && hud.cardPurchased[index] > 0 )
        {
            hud.cardPurchased[index]--;

            card = cardDB[cardIndex];
            card.collectables++;

            // Saves right after the increment, so the stored collectables include this purchase.
            ServiceLocator.SaveSystem.SavePlayerCardData(card.id, card.collectables, card.currentLevel);

            model.ReduceCoins(cardDB.GetShopCostForCard(cardIndex));
            hud.UpdateAvailableAis();

            model.redraw = true;
        }
    }

    #endregion

    #endregion
}
