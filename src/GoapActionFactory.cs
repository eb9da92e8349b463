using UnityEngine;
//All creation of actions should happen in this class
//The idea is it might be easier to make a mod system if we only have one point
//where we instantiate actions
//At least it will clean up the script when we use attributes on the cards to add actions
public static class GoapActionFactory
{
    /// <summary>
    /// Maps an attribute's type to a concrete action, passing baseCost as the action's base cost
    /// and the attribute's precondition.
    /// </summary>
    public static IGoapAction ActionFromAttribute(GoapAgent agent, GoapAttributes attribute)
    {
        var precondition = attribute.precondition;
        var score = attribute.baseCost;

        switch (attribute.type)
        {
            case Action_Types.Idle: return new GoapIdleAction(agent, score, precondition);
            case Action_Types.Wander: return new GoapWanderAction(agent, score, precondition);
            case Action_Types.ApproachTarget: return new GoapApproachTargetAction(agent, score, precondition);
            case Action_Types.EngageTarget: return new GoapEngageTargetAction(agent, score, precondition);
            case Action_Types.RangeAttack: return new GoapRangeAttackAction(agent, score, precondition);
            case Action_Types.MeleeAttack: return new GoapMeleeAttackAction(agent, score, precondition);
            case Action_Types.CoverAlly: return new GoapCoverAllyAction(agent, score, precondition);
            case Action_Types.Retreat: return new GoapRetreatAction(agent, score, precondition);
            case Action_Types.RetreatAndAttack: return new GoapRetreatAttackAction(agent, score, precondition);
            // An unknown type logs a warning and falls back to Idle with the same cost and
            // precondition, so callers always get an action.
            default: 
                Debug.LogWarningFormat("ActionFactory doesn't know what '{0}' is", attribute.type);
                return new GoapIdleAction(agent, score, precondition);
        }
    }
}
