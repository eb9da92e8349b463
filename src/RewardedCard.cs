/*
 * Fills in and shows one rewarded card tile from the card database entry for cardId, adding a
 * rarity glow for any rarity other than Normal.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class RewardedCard : MonoBehaviour
{
	public Image bgImage;
	public Image typeImage;
	public Image cardImage;
	public TextMeshProUGUI amount;
    public TextMeshProUGUI cardLevel;
    public Image rarityGlow;
    public ElementImageColorChangeAC rarityAnimation;
    public GameObject newRibbon;

    public void SetCardVisuals(Sprite _bg, Sprite _typeIcon, int _amount,int cardId)
    {
        var card = ServiceLocator.cardDatabase[cardId];

		bgImage.overrideSprite = _bg;
		typeImage.overrideSprite = _typeIcon;
		// The amount gets an x prefix, e.g. 3 becomes "x3".
		amount.text = "x" + _amount;
        cardLevel.text = card.currentLevel.ToString();



        cardImage.overrideSprite = card.cardPicture;
        newRibbon.SetActive(card.GetCardNewStatus == true);

        if (card.rarity != CardRarity.Normal)
        {
            Color c = ServiceLocator.cardDatabase.GetRarityColor(card.rarity, card.type);
            rarityAnimation.startColor = c;
            // The glow animates between the rarity color and the same color at half alpha.
            rarityAnimation.targetColor = new Color(c.r, c.g, c.b, 0.5f);
            rarityGlow.gameObject.SetActive(true);
        }
        else
        {
            rarityGlow.gameObject.SetActive(false);
        }
        // Activated only after every visual has been set.
        gameObject.SetActive(true);
	}
}
