/*
 * Shows one earned card on a reward screen, using images and texts wired in the inspector and
 * filled by InitWithCard.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RewardedUICard : MonoBehaviour
{
    [Header("Images")]
    public Image background;
    public Outline mainOutline;
    public Image cardBg;
    public Image nameBackground;
    public Image Image;
    public Image levelBar;
    public Image rarityImage;

    [Header("Texts")]
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI quantityText;

    /// <summary>
    /// For example, a level 3 card earned 5 times shows "LV.3" and "x 5". The outline takes the
    /// same rarity colour as the card background, and the rarity image shows only for Rare or
    /// Legendary cards.
    /// </summary>
    public void InitWithCard(CardData card, int earned)
    {
        Image.sprite = card.cardPicture;
        nameText.text = card.name;
        levelText.text = string.Format("LV.{0}", card.currentLevel);
        quantityText.text = "x " + earned;

        cardBg.color = ServiceLocator.cardDatabase.GetRarityColor(card.rarity, card.type);
        mainOutline.effectColor = cardBg.color;
        rarityImage.gameObject.SetActive(card.rarity == CardRarity.Rare || card.rarity == CardRarity.Legendary);
    }

}
