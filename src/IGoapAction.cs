/// <summary>
/// One action of a GOAP agent. CalculateCost returns int.MaxValue when the action can't run and
/// updates the target id through the ref; CostToActOnAgent prices acting on one enemy or ally slot.
/// GetType hides object.GetType on purpose: it names the action.
/// </summary>
public interface IGoapAction : ProvidesChecksumDiagnostics
{
    Action_Types GetType();
    int CalculateCost(CostCalcInfo _info, ref int _targetId);
    int CostToActOnAgent(AiWorldState.EnemyState _agent, int _agentIndex, CostCalcInfo _info, bool _agentWasTargetLastStep);
    void NewExecuteAction(ExecuteActionInfo _info);
    int CreateChecksum();
}
