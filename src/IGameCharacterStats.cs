/// <summary>
/// Hit points of a character. recentHitPoints follows the hp by at most maxChangeToRecentHpPerStep
/// each UpdateRecentHp.
/// </summary>
public interface IGameCharacterStats
{
    int maxHitPoints { get; }
    int currentHitPoints { get; }
    float recentHitPoints { get; set; }
    float maxChangeToRecentHpPerStep { set; }
    void UpdateRecentHp();
}
