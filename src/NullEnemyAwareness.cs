/// <summary>
/// One perception report. AiEnemyAwarenessSensor writes it into the enemy or ally slot at
/// enemyIndex; ally reports skip the line-of-sight flag.
/// </summary>
public class EnemyPerceptionDetails {
	public int enemyIndex;
	public bool isAlive;
	public float distance;
	public EnemyType type;
	public byte gameCharacterId;
	public bool isInLineOfSight;

	public EnemyPerceptionDetails() {
	}
	public EnemyPerceptionDetails(int _enemyIndex, bool _isAlive, float _distance, EnemyType _type, byte _gameCharacterId, bool _isInLineOfSight) {
		enemyIndex = _enemyIndex;
		isAlive = _isAlive;
		distance = _distance;
		type = _type;
		gameCharacterId = _gameCharacterId;
		isInLineOfSight = _isInLineOfSight;
	}

	/// <summary>
	/// Copies each of the six fields from objectToClone.
	/// </summary>
	public EnemyPerceptionDetails(EnemyPerceptionDetails objectToClone) {
		enemyIndex = objectToClone.enemyIndex;
		isAlive = objectToClone.isAlive;
		distance = objectToClone.distance;
		type = objectToClone.type;
		gameCharacterId = objectToClone.gameCharacterId;
		isInLineOfSight = objectToClone.isInLineOfSight;
	}
}

/// <summary>
/// Discards every report, so a character without a real sensor can still be handed one.
/// </summary>
public class NullEnemyAwareness : IEnemyAware {
	public NullEnemyAwareness() {
	}

	public void PerceiveEnemy(EnemyPerceptionDetails _details) {
	}

	public void PerceiveAlly(EnemyPerceptionDetails _details) {
	}
}
