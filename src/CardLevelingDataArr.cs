/// <summary>
/// Leveling tables of the four rarities.
/// </summary>
[System.Serializable]
public class CardLevelingDataArr
{
    public CardLevelingData common;
    public CardLevelingData uncommon;
    public CardLevelingData rare;
    public CardLevelingData legendary;
}
