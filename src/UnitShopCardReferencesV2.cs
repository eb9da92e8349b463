/*
 * Holds inspector-assigned widgets for one unit shop card: background, avatar, name, card-count,
 * coin and rarity texts, fill bar, type image, sold-out overlay and shop button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UnitShopCardReferencesV2 : MonoBehaviour {

    public Image Background;
    public Image avatarIcon;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI cardsText;
    public Image fillbar;
    public HudShopButtonV2 button;
    public GameObject soldOutOverlay;
    public TextMeshProUGUI coinText;
    public TextMeshProUGUI cardRarity;
    public Image cardType;
}
