/*
 * Holds inspector-assigned widgets for one unit shop card: availability, name, card-count, level
 * and coin texts, rarity and avatar icons, outline, fill bar, header background and its shop
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UnitShopCardReferences : MonoBehaviour {

    public TextMeshProUGUI availableText;
    public Outline mainOutline;
    public Image rarityIcon;
    public Image avatarIcon;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI cardsText;
    public TextMeshProUGUI levelText;
    public Image fillbar;
    public HudShopButton button;
    public Image headerBG;
    public TextMeshProUGUI coinText;
}
