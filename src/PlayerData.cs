/// <summary>
/// What a player shows the opponent: name, level, hero and number of units in the hand.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public string playerName;
    public int playerLevel;
    public int selectedHero;
    public int amountOfAi;
}
