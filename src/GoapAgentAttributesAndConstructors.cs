using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Describes one action an agent can take: its precondition, base cost, whether it targets enemies
/// or allies, and its goals.
/// </summary>
[Serializable]
public class GoapAttributes
{
    public Action_Types type;
    public AiWorldStateProperties precondition;
    public int baseCost;
    public bool isGoalAnEnemyOrPlayer;
    public bool isGoalAnAlly;

    public List<GoapObjective> goals = new List<GoapObjective>();
}

/// <summary>
/// Points to one goal inside one action of an agent's action list.
/// </summary>
[Serializable]
public class GoapIndex
{
    public int attributeIndex;//This is the index of the GoapAttributes in the GoapAgent's stats.actions list
    public int goalIndex;//This is the index of the GoapObjective within the action
}
