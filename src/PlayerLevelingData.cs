/*
 * Progression tables kept in a ScriptableObject asset. Every method first turns a level into an
 * island number by subtracting levelsToChangeIsland until the level fits; with 5 levels per
 * island, levels 1 to 5 are island 1 and level 12 is island 3. GetEtherNeededForNextIsland reads
 * the ether threshold at the island's last level, plus the previous island's threshold as a base,
 * and EtherData turns these into a percentage.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Player Leveling", menuName = "Player Leveling", order = 1)]
public class PlayerLeveling : ScriptableObject
{
  [Header("Ether needed per level")]
  public int[] etherPerLevel;

  [Header("Levels to change island tier")]
  public int levelsToChangeIsland;

  [Header("Gold To Win Per Arena")]
  public int[] goldPerArena;

  [Header("Ether To Win and Lose Per Arena")]
  public int[] etherWinPerArena;
  public int[] etherLosePerArena;

  public EtherData GetEtherNeededForNextIsland(int currentLevel)
  {
    int currentIsland = 1;

    while (currentLevel > levelsToChangeIsland)
    {
      currentLevel -= levelsToChangeIsland;
      currentIsland++;
    }

    int etherBlocks = ServiceLocator.SaveSystem.GetEtherBlocks();

    // Example with 5 levels per island at level 12: islandIndex 15 reads etherPerLevel[14],
    // clamped to the last entry when the array is shorter, and the base reads etherPerLevel[9].
    int islandIndex = currentIsland * levelsToChangeIsland;

    if (islandIndex > etherPerLevel.Length) islandIndex = etherPerLevel.Length;

    int etherNeeded = etherPerLevel[islandIndex-1];

    int baseValue = 0;

    if (currentIsland > 1)
    {
      baseValue = etherPerLevel[Mathf.Min((currentIsland - 1)*levelsToChangeIsland, etherPerLevel.Length) - 1];
    }
    
    EtherData data = new EtherData(currentIsland,etherNeeded,etherBlocks,baseValue);

    return data;
  }

  public int GoldPerArena(int currentLevel)
  {
    int currentIsland = 1;

    while (currentLevel > levelsToChangeIsland)
    {
      currentLevel -= levelsToChangeIsland;
      currentIsland++;
    }

    // The island number itself is the index, so island 1 reads element 1, and islands beyond the
    // table reuse its last entry.
    int index = Mathf.Min(goldPerArena.Length - 1, currentIsland);

    return goldPerArena[index];
  }

  public int EtherToWinPerArena(int currentLevel)
  {
    int currentIsland = 1;

    while (currentLevel > levelsToChangeIsland)
    {
      currentLevel -= levelsToChangeIsland;
      currentIsland++;
    }

    int index = Mathf.Min(etherWinPerArena.Length - 1, currentIsland);

    return etherWinPerArena[index];
  }

  public int EtherToLosePerArena(int currentLevel)
  {
    int currentIsland = 1;

    while (currentLevel > levelsToChangeIsland)
    {
      currentLevel -= levelsToChangeIsland;
      currentIsland++;
    }

    int index = Mathf.Min(etherLosePerArena.Length - 1, currentIsland);

    return etherLosePerArena[index];
  }
}

/// <summary>
/// Ether progress for display; currentIsland is stored zero-based.
/// </summary>
public class EtherData
{
  public int etherNeededForNextIsland;
  public int currentEther;
  public int currentIsland = 1;
  public float progressOfCurrentIsland;

  public EtherData(int _currentIsland, int _etherNeeded, int _currentEther, int _baseEther)
  {
    currentIsland = _currentIsland-1;
    etherNeededForNextIsland = _etherNeeded;
    currentEther = _currentEther;

    int currentEtherForIsland = currentEther - _baseEther;
    int etherNeededForIsland = etherNeededForNextIsland - _baseEther;

    // Progress within the island: base 100, threshold 300 and 250 ether give 150 * 100 / 200 = 75;
    // reaching the threshold shows 99.99 instead of 100.
    progressOfCurrentIsland = ((float)currentEtherForIsland * 100) / ((float)etherNeededForIsland);

    if (progressOfCurrentIsland >= 100)
    {
      progressOfCurrentIsland = 99.99f;
    }
  }
}
