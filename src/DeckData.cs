/*
 * A data asset, creatable from the asset menu, that groups card arrays for three decks with
 * per-rarity colors, leveling and shop costs.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerAIData", menuName = "PlayerAI/PlayerData", order = 1)]
public class DeckData : ScriptableObject
{
    #region Card Data
    public CardData[] deck;
    public CardData[] tutorialDeck;
    public CardData[] heroesBotDeck;
    public Color[] unitColorsPerRarity;
    public Color[] spellColorsPerRarity;
    public CardLevelingDataArr levelingPerRarity;
    public CardShopCost cardsGoldCostForShop;
    #endregion
}
