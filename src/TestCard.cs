/*
 * Shows one CardData as a UI tile. InitWithCard stores the card and fills in its picture, rarity
 * colour, name, "x" plus its collectables, and a type label. UpdateCards refreshes only the
 * quantity text, so the test controllers call it after they change collectables.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestCard : MonoBehaviour
{

    public Color[] rarityColors;

    public CardData card;
    public Image cardRarity;
    public Image cardImage;
    public Text cardName;
    public Text cardQuantity;
    public Text cardType;

    public void InitWithCard(CardData _card)
    {
        card = _card;
        cardImage.sprite = card.cardPicture;
        // rarityColors needs an entry for every rarity index in use, or this line throws.
        cardRarity.color = rarityColors[(int)card.rarity];
        cardName.text = card.name;
        cardQuantity.text = "x" + card.collectables;
        // Spell cards show Spell, AI cards show a label based on their stats type, an unlisted AI
        // type shows "Unknown", and every other card type shows "None".
        switch (card.type)
        {
            case CardType.Spell:
                cardType.text = RewardedCardType.Spell.ToString();
                break;
            case CardType.AI:
                // An explicit cast: an AI-typed card that is not a UnitCardData throws
                // InvalidCastException.
                UnitCardData unitCard = (UnitCardData)_card;
                switch (unitCard.stats.type)
                {
                    case EnemyType.RangeAi:
                        cardType.text = RewardedCardType.Range.ToString();
                        break;
                    case EnemyType.MeleeAi:
                        cardType.text = RewardedCardType.Melee.ToString();
                        break;
                    case EnemyType.TankAi:
                        cardType.text = RewardedCardType.Tank.ToString();
                        break;
                    default:
                        cardType.text = "Unknown";
                        break;
                }
                break;
            default:
                cardType.text = "None";
                break;
        }
    }

    public void UpdateCards()
    {
        cardQuantity.text = "x" + card.collectables;
    }
}
