/// <summary>
/// What an agent targets. MeleeAi, RangeAi, TankAi and Player index the attack triangle (int[5]) and
/// equal the EnemyType values of the same name.
/// </summary>
public enum Objective_Types
{
    None = 0,
    MeleeAi = 1,
    RangeAi = 2,
    TankAi = 3,
    Player = 4,
    AI = 5
}
