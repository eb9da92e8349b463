/// <summary>
/// The actions a GOAP agent can take; GoapActionFactory builds one IGoapAction per value.
/// </summary>
public enum Action_Types
{
    Idle = 0,
    Wander = 1,
    ApproachTarget = 2,
    EngageTarget = 3,
    RangeAttack = 4,
    MeleeAttack = 5,
    CoverAlly = 6,
    Retreat = 7,
    RetreatAndAttack = 8
}
