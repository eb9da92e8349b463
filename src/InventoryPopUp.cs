/*
 * Holds references to the parts of an inventory card pop-up, including the card view, upgrade,
 * info and use buttons, descriptive and stat texts, a nested info pop-up and a locked overlay with
 * its text, for other code to populate.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InventoryPopUp : MonoBehaviour
{
    public AvailableUICardReferences card;
    public UpgradeButtonV2 upgradeButton;
    public Button infoButton;
    public HudInventoryUseButtonV2 useButton;
	public TextMeshProUGUI nameText;
	public TextMeshProUGUI rarityText;
    public TextMeshProUGUI typeText;
	public TextMeshProUGUI rangedText;
	public TextMeshProUGUI statsText;
	public TextMeshProUGUI statsTextValues;
	public TextMeshProUGUI costText;
	public InfoPopUp infoPopUp;
    public GameObject lockedOverlay;
    public TextMeshProUGUI lockText;
    public TextMeshProUGUI upgradeText;
}
