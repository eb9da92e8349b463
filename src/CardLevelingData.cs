/// <summary>
/// Per level of one rarity: collectables needed and gold cost to reach the next level (index = current level).
/// </summary>
[System.Serializable]
public class CardLevelingData
{
    public int[] cardsNeeded;
    public int[] goldCost;
}
