/// <summary>
/// Reward shown after a won tutorial match: the fixed win reward, with no kill bonus counted.
/// </summary>
public class PostTutorialGameReward : PostGameReward
{
    public PostTutorialGameReward()
    {
        coinsPerEnemyKilled = 0;
    }
}
