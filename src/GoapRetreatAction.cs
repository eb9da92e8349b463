/*
 * Moves an agent away from an enemy using the movement manager's wandering retreat. Costing goes
 * through StandardCalculateCostLow with the precondition, and CostToActOnAgent scores each enemy.
 * The checksum and diagnostics are constants.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class GoapRetreatAction : IGoapAction, ProvidesChecksumDiagnostics
{
    public IAiMovementManager movementManager;
    PlayerAnimationController animationController;

    AiWorldStateProperties precondition;
    int baseCost;

	public GoapRetreatAction(GoapAgent _unit)
	{
		movementManager = _unit.movementManager;
		animationController = _unit.animationController;
		// Wandering is switched on here, where the other actions' constructors switch it off.
		movementManager.SetWanderingStatus(true);
	}

	public GoapRetreatAction(GoapAgent _unit, int _baseCost, AiWorldStateProperties _precondition) :
	this(_unit)
	{
		baseCost = _baseCost;
		precondition = _precondition;
	}

	public Action_Types GetType()
    {
        return Action_Types.Retreat;
    }

    public int CreateChecksum()
    {
        // Returns 1 whatever the state, so this action adds no cost or target detail to the
        // checksum.
        return 1;
    }

    public string ProvideChecksumDiagnostics(int indentationLevel)
    {
        return string.Empty;
    }

    public int CalculateCost(CostCalcInfo _info, ref int _targetId)
	{
        return this.StandardCalculateCostLow(_info, ref _targetId, precondition);
	}

	public int CostToActOnAgent(AiWorldState.EnemyState enemy, int _agentIndex, CostCalcInfo _info, bool _agentWasTargetLastStep)
	{
        // The table value is used directly rather than subtracted from 200, so a high entry makes
        // retreating from that enemy cost more.
        int attackTriangleCost = _info.attackTriangleCosts[(int)enemy.type];

        // For example, a distance of 12.7 floors to 12, and then baseCost 10, table 80 and an
        // invalid current target give 10 + 80 + 12 + 100 = 202.
        int distanceCost = Mathf.FloorToInt(enemy.distance);

        int changingTargetPenalty = 0;

        int hasNoTarget = movementManager.isCurrentTargetInvalid() ? 100 : 0;

        return baseCost + attackTriangleCost + distanceCost + changingTargetPenalty + hasNoTarget;
	}

	public void NewExecuteAction(ExecuteActionInfo _info)
    {
        IGameCharacter enemy = _info.TargetAsEnemy();

        movementManager.WanderRetreat(enemy.position, false);

        animationController.Run(0, movementManager.FrontMovingVelocity());
        // The step sound plays only while the agent is moving forward.
        if (movementManager.FrontMovingVelocity() > 0)
        {
            ServiceLocator.audioManager.EnqueueSound("AIStep",
                movementManager.GetSelfGoapAgentTransform,
                true);
        }
    }
}
