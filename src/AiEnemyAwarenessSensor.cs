public class AiEnemyAwarenessSensor : IEnemyAware {
	private AiWorldState worldState;
	private int maxViewRange;
	private int maxAttackRange;
	private int maxEngageRange;
	private bool eagleIsOn;

	public AiEnemyAwarenessSensor(AiWorldState _worldState, float _viewRange, float _attackRange, float _engageRange) {
		worldState = _worldState;
		// Ranges are truncated to whole units, so 12.9 becomes 12.
		maxViewRange = (int)_viewRange;
		maxAttackRange = (int)_attackRange;
		maxEngageRange = (int)_engageRange;
	}

	/// <summary>
	/// Update ranges after an Eagle activation/deactivation.
	/// </summary>
	/// <param name="_power">Eagle activated? >0 means yes.</param>
	public void UpdateSenses(int _power = 0) {
		if (_power <= 0) {
			eagleIsOn = false;
		} else {
			eagleIsOn = true;
		}
	}

	/// <summary>
	/// Check which enemies are close, so that AI Goap can check if they can be attacked or chased.
	/// </summary>
	public void Sensate() {
		// Enemy ranges are inclusive (<=), while ally ranges below are exclusive (<); at exactly
		// 12 units an enemy counts as in range but an ally does not.
		int inViewingRange = 0;
		int inAttackingRange = 0;
		int inCloseRange = 0;

		for (int eui = 0, euiN = (int)EnemyUnitIndexes.MAX_ENEMIES; eui < euiN; eui++) {
			// Empty or dead slots keep their previous range flags; only the counts leave them out.
			if (worldState.enemy[eui].type != EnemyType.Null && worldState.enemy[eui].isAlive == true) {
				int dist = (int)worldState.enemy[eui].distance;
				if (dist <= maxViewRange) {
					worldState.enemy[eui].isInViewRange = true;
					inViewingRange++;
				} else {
					worldState.enemy[eui].isInViewRange = false;
				}

				if (dist <= maxAttackRange) {
					worldState.enemy[eui].isInAttackRange = true;
					inAttackingRange++;
				} else {
					worldState.enemy[eui].isInAttackRange = false;
				}

				if (dist <= maxEngageRange) {
					worldState.enemy[eui].isInEngageRange = true;
					inCloseRange++;
				} else {
					worldState.enemy[eui].isInEngageRange = false;
				}
			}
		}

		worldState[AiWorldStateProperties.AnyEnemyInViewingRange] = inViewingRange >= 1; // Whether at least one enemy is in viewing range.
		worldState[AiWorldStateProperties.AnyEnemyInAttackingRange] = inAttackingRange >= 1; // Whether at least one enemy is in attacking range.
		worldState[AiWorldStateProperties.AnyEnemyInCloseRange] = inCloseRange >= 1; // Whether at least one enemy is in close range.
	}

	/// <summary>
	/// Check which allies are close, so that AI Goap can consider them when deciding what to do.
	/// </summary>
	public void SensateAllies() {
		int inViewingRange = 0;
		int inAttackingRange = 0;
		int inCloseRange = 0;

		for (int eui = 0, euiN = (int)EnemyUnitIndexes.MAX_ENEMIES; eui < euiN; eui++) {
			if (worldState.ally[eui].type != EnemyType.Null && worldState.ally[eui].isAlive == true) {
				int dist = (int)worldState.ally[eui].distance;
				if (dist < maxViewRange) {
					worldState.ally[eui].isInViewRange = true;
					inViewingRange++;
				} else {
					worldState.ally[eui].isInViewRange = false;
				}

				if (dist < maxAttackRange) {
					worldState.ally[eui].isInAttackRange = true;
					inAttackingRange++;
				} else {
					worldState.ally[eui].isInAttackRange = false;
				}

				if (dist < maxEngageRange) {
					worldState.ally[eui].isInEngageRange = true;
					inCloseRange++;
				} else {
					worldState.ally[eui].isInEngageRange = false;
				}
			}
		}

		worldState[AiWorldStateProperties.AnyAllyInViewingRange] = inViewingRange >= 1; // Whether at least one ally is in viewing range.
		worldState[AiWorldStateProperties.AnyAllyInAttackingRange] = inAttackingRange >= 1; // Whether at least one ally is in attacking range.
		worldState[AiWorldStateProperties.AnyAllyInCloseRange] = inCloseRange >= 1; // Whether at least one ally is in close range.
	}

	public void UpdateViewRange(float newViewRange) {
		maxViewRange = (int)newViewRange;
	}

	public void PerceiveEnemy(EnemyPerceptionDetails _details) {
		var ssi = _details.enemyIndex;
		worldState.enemy[ssi].isAlive = _details.isAlive;
		worldState.enemy[ssi].type = _details.type;
		worldState.enemy[ssi].distance = _details.distance;
		worldState.enemy[ssi].gameCharacterId = _details.gameCharacterId;
		worldState.enemy[ssi].isInLineOfSight = _details.isInLineOfSight;
	}

	public void PerceiveAlly(EnemyPerceptionDetails _details) {
		var ssi = _details.enemyIndex;
		worldState.ally[ssi].isAlive = _details.isAlive;
		worldState.ally[ssi].type = _details.type;
		worldState.ally[ssi].distance = _details.distance;
		// Line of sight is not copied for allies, so an ally slot keeps whatever value it had.
		worldState.ally[ssi].gameCharacterId = _details.gameCharacterId;
	}

	public override int GetHashCode() {
		// Only eagle state and the world state feed the hash; range changes from UpdateViewRange
		// do not alter it.
		return EagleHashChode();
	}

	/// <summary>
	/// Normal ChecksumCode.
	/// </summary>
	private int NormalHasChode() {
		return worldState.GetQuickChecksum() * 17 + 43 * maxViewRange + 1097 * maxAttackRange;
	}

	/// <summary>
	/// ChecksumCode that checks only the eagle activation/deactivation.
	/// </summary>
	private int EagleHashChode() {
		if (eagleIsOn) {
			return worldState.GetQuickChecksum() + 11;
		} else {
			return worldState.GetQuickChecksum();
		}
	}

	/// <summary>
	/// One that goes only through the worldstate.
	/// </summary>
	private int QuickHashCode() {
		return worldState.GetQuickChecksum();
	}
}
