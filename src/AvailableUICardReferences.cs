/*
 * Groups public references to one card slot's background, card and lock images, level bar, button,
 * upgrade and new-card indicators and level, unlock and amount texts, plus a selected flag; it has
 * no behaviour of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AvailableUICardReferences : MonoBehaviour
{
    public bool selected;

    [Header("Images")]
    public Image background;

    public UnityEngine.UI.Image Image;
    public Image levelBar;
    public RectTransform levelBarGroup;
    public Image lockOverlay;
    public HudInventoryButton button;
    public GameObject upgradeArrow;
    public GameObject newIcon;
    public Image cardType;
    public Image lockImage;

    [Header("Texts")]
    public TextMeshProUGUI levelText;

    public TextMeshProUGUI unlockLevel;
    public TextMeshProUGUI amountOfCards;
}
