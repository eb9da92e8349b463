/*
 * Editor asset listing which map numbers each level index accepts, plus the chosen map and two
 * rank values; the level index must exist in Levels.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MapsPerLevel", menuName = "Map Control/ Maps per Level", order = 1)]
public class MapsPerLevels : ScriptableObject {

    [SerializeField]
    private MapsAcceptedInEachLevel[] Levels;

    public int mapToUse = 1;

    public int etherBlocksAboveForRank;
    public int etherBlocksBelowForRank;

    public int[] GetAcceptedMapsForSpecificLevel(int level)
    {
        return Levels[level].maps;
    }
}

[System.Serializable]
public class MapsAcceptedInEachLevel
{
    public int[] maps;
}
