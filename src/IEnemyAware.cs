/// <summary>
/// A sensor that is told, each step, about every enemy and every ally of its character.
/// </summary>
public interface IEnemyAware
{
    void PerceiveEnemy(EnemyPerceptionDetails _details);
    void PerceiveAlly(EnemyPerceptionDetails _details);
}
