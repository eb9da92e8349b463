/*
 * Carries a player's name, level, unit count and hero to the opponent as a network message. It can
 * be built from a PlayerData or from the four values.
 */
using System;

/// <summary>
/// The local player's profile (name, level, AIs, hero) sent to the opponent before placement.
/// </summary>
[Serializable]
public class PlayerDataToSend : Message
{
    public string playerName;
    public int playerLevel;
    public int amountOfAi;
    public int selectedHero;

    public PlayerDataToSend(PlayerData data)
    {
        this.playerName = data.playerName;
        this.playerLevel = data.playerLevel;
        this.amountOfAi = data.amountOfAi;
        this.selectedHero = data.selectedHero;
    }

    public PlayerDataToSend(string _name, int _level, int _numOfAIs, int _hero)
    {
        this.playerName = _name;
        this.playerLevel = _level;
        this.amountOfAi = _numOfAIs;
        this.selectedHero = _hero;
    }

    /// <summary>
    /// GetMessageType only gives a readable label. GetMessageClass is what sends the message to its
    /// processor.
    /// </summary>
    public override string GetMessageType()
    {
        return "Player Data Message";
    }

    public override MessageClass GetMessageClass()
    {
        return MessageClass.PlayerDataToSend;
    }
}
