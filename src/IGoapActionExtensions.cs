using System.Diagnostics;
using System.Text;
using UnityEngine;

// encapsulate lots of repetitive code that would need to be copied into all IGoapActions
public static class IGoapActionExtensions {
    public static int ChooseAgentToTarget( this IGoapAction _action, AiWorldState.EnemyState[] _agents, CostCalcInfo _info, ref int _targetId) {
        int numAgents = _agents.Length;
        int lowestCost = int.MaxValue;
        int previousTargetId = _targetId;

        _targetId = -1;
        for (int i = 0; i < numAgents; i++) {
            if (_agents[i].isAlive) { 
                bool agentWasLastTarget = _agents[i].gameCharacterId == previousTargetId;
                int cost = _action.CostToActOnAgent( _agents[i], i, _info, agentWasLastTarget );
                if (cost < lowestCost) {
                    lowestCost = cost;
                    _targetId = _agents[i].gameCharacterId;
                }
            }
        }
        return lowestCost;
    }

    public static int ChooseAvailableEnemyToTarget(this IGoapAction _action, CostCalcInfo _info, ref int _targetId) {
        var states = _info.worldState.enemy;
        var banned = _info.bannedEnemies;
        int numAgents = states.Length;
        int lowestCost = int.MaxValue;
        int previousTargetId = _targetId;
        _targetId = -1;
        for (int i = 0; i < numAgents; i++) {
            var agent = states[i];
            if (agent.isAlive && !banned[i]) { 
                bool agentWasLastTarget = agent.gameCharacterId == previousTargetId;
                int cost = _action.CostToActOnAgent( agent, i, _info, agentWasLastTarget );
                if (cost < lowestCost) {
                    lowestCost = cost;
                    _targetId = agent.gameCharacterId;
                }
            }
        }
        return lowestCost;
    }

    public static int StandardChecksum( int targetId, int cost ) {
        int checksum
            = 137 * cost
            + 233 * targetId;
        return checksum;
    }

    // to avoid having the same diagnostic code for wander and attack
    // need the action type because it is a seperate class
    public static string StandardDiagnostics( int indentationLevel, Action_Types type, int targetId, int cost ) {
        string indent = indentationLevel.ToIndent();
#if UNITY_EDITOR
        StringBuilder builder = new StringBuilder();
#else
        StringBuilder builder = new StringBuilder(256);
#endif

        builder.AppendFormat( "{0}{1}. target id: {2}; cost: {3}", indent, type, targetId, cost );
        if (targetId != -1) {
            IGameCharacter target = ServiceLocator.simulation.enemyAwarenessManager.GetCharacter(targetId);
            builder.AppendFormat("; target name: {0}", target.GetName());
        }
        builder.AppendLine();
        return builder.ToString();
    }

    public static int StandardCalculateCost( this IGoapAction _action, CostCalcInfo _info, ref int _targetId, AiWorldStateProperties precondition, out int lastCost, out int lastTargetId ) { 
        int cost;
        if (!_info.worldState[precondition]) {
            cost = int.MaxValue;
        } else {
            cost = _action.ChooseAvailableEnemyToTarget( _info, ref _targetId );
        }

        lastCost = cost;
        lastTargetId = _targetId;
        return cost;
    }

    
    public static int StandardCalculateCostLow( this IGoapAction _action, CostCalcInfo _info, ref int _targetId, AiWorldStateProperties precondition) {
        int cost;
        if (!_info.worldState[precondition]) {
            cost = int.MaxValue;
        } else {
            cost = _action.ChooseAvailableEnemyToTarget(_info, ref _targetId);
        }
        
        return cost;
    }
    
    [Conditional( "SHOW_DECISION_MATRIX" )]
    public static void RecordValuesInDecisionMatrix( CostCalcInfo _info, int characterId, int baseCost, int triangleCost, int distanceCost, int targetChangingCost, int miscCost ) {
    }
}
