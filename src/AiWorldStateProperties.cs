/// <summary>
/// The flags of an AiWorldState, indexed by value, so the values run from 0 without gaps.
/// None is the one flag that is always true: actions with no precondition require it.
/// </summary>
public enum AiWorldStateProperties
{
    None = 0,
    AnyEnemyInViewingRange = 1,
    AnyEnemyInAttackingRange = 2,
    AnyEnemyInCloseRange = 3,
    AnyAllyInViewingRange = 4,
    AnyAllyInAttackingRange = 5,
    AnyAllyInCloseRange = 6
}
