/*
 * Describes one character to spawn: its position, the card and level it comes from, and its team.
 * It also defines an ordering so spawn lists can be sorted.
 */
using UnityEngine;

[System.Serializable]
public struct CharacterSpawnData : System.IComparable
{
    public Vector3 position;
    public float orientation;
    public int cardIndex;
    public int cardLevel;
    public Team team;

    public CharacterSpawnData(Vector3 _position, int _cardIndex, int _cardLevel, Team _team)
    {
        position = _position;
        orientation = 0f;
        cardIndex = _cardIndex;
        cardLevel = _cardLevel;
        team = _team;
    }

    public override string ToString()
    {
        return $"Spawn card {cardIndex} \"{ServiceLocator.cardDatabase.NameForCard(cardIndex)} {team}\" at {position}";
    }

    /// <summary>
    /// Sorts by descending cardIndex: with this entry at 5 and the other at 3 the result is -1, so
    /// this entry comes first. At the same index on different teams, Remote sorts first when
    /// ServiceLocator.isPlayer1 is set and Local first otherwise. obj must be a boxed
    /// CharacterSpawnData.
    /// </summary>
    public int CompareTo(object obj)
    {
        CharacterSpawnData _otherCharacter = (CharacterSpawnData)obj;

        if (_otherCharacter.cardIndex < cardIndex)
        {
            return -1;
        }
        else if (_otherCharacter.cardIndex == cardIndex)
        {
            // Equal entries on the same team compare as equal, so sort order among them is
            // not guaranteed.
            if (_otherCharacter.team == team)
            {
                return 0;
            }
            else if (ServiceLocator.isPlayer1)
            {
                return _otherCharacter.team == Team.Local ? -1 : 1;
            }
            else
            {
                return _otherCharacter.team == Team.Local ? 1 : -1;
            }
        }
        else
        {
            return 1;
        }
    }
}
