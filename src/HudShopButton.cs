/*
 * Shop button that buys one copy of a card. A click checks coins and the remaining stock in
 * hud.cardPurchased. It then lowers that stock, refreshes the shop, adds a collectable to the card
 * and charges its NextLevelCoins price. Setting model.redraw asks the menu to redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HudShopButton : HudMainMenuComponent, IPointerClickHandler
{
    public int cardIndex;
    public HudMainMenuOutput hud;
    public Image buttonAlpha;
    /// <summary>
    /// Slot in hud.cardPurchased that this button draws stock from; it defaults to 1.
    /// </summary>
    public int index = 1;
    private Button _button;
    IHudMainMenu model;
    CardDatabase cardDB;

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
        // Coins must be strictly greater than the price, so 100 coins do not buy a card priced at
        // 100. The stock at index must also be at least 1.
        if (model.playerCoins > cardDB[cardIndex].NextLevelCoins && hud.cardPurchased[index] > 0 )
        {
            hud.cardPurchased[index]--;
            hud.UpdateAvailableCards();

            cardDB[cardIndex].collectables++;

            model.ReduceCoins(cardDB[cardIndex].NextLevelCoins);

            model.redraw = true;

        }
    }

    #endregion

    #endregion
}
