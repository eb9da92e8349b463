/// <summary>
/// Gold price of a shop card per rarity.
/// </summary>
[System.Serializable]
public class CardShopCost
{
    public int goldCostForCommonShopCard;
    public int goldCostForUncommonShopCard;
    public int goldCostForRareShopCard;
    public int goldCostForLegendaryShopCard;
}
