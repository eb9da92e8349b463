/*
 * A network message giving where the sender placed its characters, as three parallel lists in
 * which entry i of cardIndex, cardLevel and position describes the same character. Positions are
 * wrapped in SerializableVector3; GetMessageClass returns this message's MessageClass value.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Where the sender placed its characters: card index, level and position of each.
/// </summary>
[Serializable]
public class CharacterPlacementMessage : Message
{
    public List<int> cardIndex = new List<int>();
    public List<int> cardLevel = new List<int>();
    public List<SerializableVector3> position = new List<SerializableVector3>();

    public CharacterPlacementMessage(CharacterSpawnData[] spawnData)
    {
        for (int i = 0; i < spawnData.Length; i++)
        {
            cardIndex.Add(spawnData[i].cardIndex);
            cardLevel.Add(spawnData[i].cardLevel);
            position.Add(new SerializableVector3(spawnData[i].position));
        }
    }

    public override string GetMessageType()
    {
        return "Character Placement Message";
    }

    public override MessageClass GetMessageClass()
    {
        return MessageClass.CharacterPlacementMessage;
    }
}
