/// <summary>
/// Stores copies of the last enemy and ally reports and leaves world state untouched, so later
/// edits to a passed report don't show through.
/// </summary>
public class MockEnemyAwareness : IEnemyAware {
	public EnemyPerceptionDetails details = new EnemyPerceptionDetails();
	public EnemyPerceptionDetails detailsAlly = new EnemyPerceptionDetails();

	public MockEnemyAwareness() {
	}

	public void PerceiveEnemy(EnemyPerceptionDetails _details) {
		details = new EnemyPerceptionDetails(_details);
	}

	public void PerceiveAlly(EnemyPerceptionDetails _details) {
		detailsAlly = new EnemyPerceptionDetails(_details);
	}
}
