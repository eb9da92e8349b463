/*
 * Keeps an agent in place at a fixed cost. CalculateCost returns baseCost plus 100 when the
 * precondition holds in the world state and int.MaxValue when it does not. Either way it records
 * the cost and the incoming target id for the checksum.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GoapIdleAction : IGoapAction, ProvidesChecksumDiagnostics
{
    public IAiMovementManager movementManager;
    AgentDiagnostics diagnostics;

    AiWorldStateProperties precondition;
    int baseCost;
    int lastTargetId, lastCost;

	// Constructor for the idle action
    public GoapIdleAction(GoapAgent _unit = null, int _baseCost = 0, AiWorldStateProperties _precondition = AiWorldStateProperties.None)
    {
        // Without a unit, every field keeps its default, including a null movement manager, a cost
        // of 0 and precondition None.
        if (_unit != null)
        {
            movementManager = _unit.movementManager;
            diagnostics = _unit.diagnostics;
            baseCost = _baseCost;
            precondition = _precondition;
            precondition.MustBe(AiWorldStateProperties.None);
        }
    }

    public Action_Types GetType()
    {
        return Action_Types.Idle;
    }

    public int CalculateCost(CostCalcInfo _info, ref int _targetId)
    {
        int cost;

        if (_info.worldState[precondition] == false)
        {
            cost = int.MaxValue;
        }
        else
        {
            // The fixed 100 is added on top, so a baseCost of 5 gives 105.
            cost = baseCost + 100;
        }

        lastCost = cost;
        // Idle picks no target, so whatever id the caller passed in is recorded as it is.
        lastTargetId = _targetId;

        return cost;
    }

    public int CostToActOnAgent(AiWorldState.EnemyState _agent, int _agentIndex, CostCalcInfo _info, bool _agentWasTargetLastStep)
    {
        // Idle has no per-target cost, so every candidate scores 0.
        return 0;
    }

    public void NewExecuteAction(ExecuteActionInfo _info)
    {
        movementManager.StayOnPlace(0f);
    }

    public int CreateChecksum()
    {
        return IGoapActionExtensions.StandardChecksum(lastTargetId, lastCost);
    }

    public string ProvideChecksumDiagnostics(int indentationLevel)
    {
        return IGoapActionExtensions.StandardDiagnostics(indentationLevel, GetType(), lastTargetId, lastCost);
    }
}
