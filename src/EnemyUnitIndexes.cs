/// <summary>
/// Bounds of the enemy and ally slots of an AiWorldState: only the closest 6 are tracked.
/// </summary>
public enum EnemyUnitIndexes
{
    MAX_ENEMIES = 6
}
