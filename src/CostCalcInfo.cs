/// <summary>
/// What an IGoapAction needs to price itself in one ChooseAction: the agent's world state, its attack
/// triangle (indexed by Objective_Types), which enemy slots are banned, and whether this action ran
/// last step.
/// </summary>
public struct CostCalcInfo
{
    public AiWorldState worldState;
    public int[] attackTriangleCosts;
    public bool[] bannedEnemies;
    public bool performedThisActionLastStep;
}
