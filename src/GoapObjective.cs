/*
 * Records one candidate goal for a GOAP agent, made up of a target object, its cost, its kind and
 * an index, and formats them for logs.
 */
using System;
[Serializable]
public class GoapObjective {
	public object objective;
	public int cost;
	public Objective_Types type;
	public byte index;
	public GoapObjective(object _objective, int _cost, Objective_Types _type, byte _index) {
		objective = _objective;
		cost = _cost;
		type = _type;
		index = _index;
	}

	public override string ToString() {
		// A null objective throws here. Agent and player targets are then shown by their names
		// instead.
		var targetStr = objective.ToString();
		switch (type) {
			case Objective_Types.AI:
				targetStr = ((GoapAgent)objective).GetName();
				break;
			case Objective_Types.Player:
				targetStr = ((PlayerBehaviour)objective).GetName();
				break;
			default:
				break;
		}
		return string.Format(
			"Cost = {0}; \"{1} Objective\"; index = {2}; target = {3}",
			cost, type, index, targetStr);
	}
}
