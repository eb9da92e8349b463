/// <summary>
/// The kind of a character. MeleeAi, RangeAi, TankAi and Player equal the Objective_Types of the same
/// name, because the attack triangle is filled by Objective_Types and read by EnemyType. None is the
/// type of an empty world-state slot. An empty character slot (NullGameCharacter) is Null, and Void
/// is the name the awareness loops skip empty slots by, so both are the same value.
/// </summary>
public enum EnemyType
{
    None = 0,
    MeleeAi = 1,
    RangeAi = 2,
    TankAi = 3,
    Player = 4,
    AnyAi = 5,
    Null = 6,
    Void = Null
}
