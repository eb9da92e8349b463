/// <summary>
/// Reward of a finished match (the older, fixed table; the match-end screens now use the per-arena
/// PlayerLeveling values): a win pays coinsPerWin plus coinsPerEnemyKilled for each enemy killed,
/// a loss pays nothing, and a doubled reward (rewarded video) pays twice. UpdateRewards saves the
/// amounts to the player's save data.
/// </summary>
public class PostGameReward
{
    protected int coinsPerWin = 10;
    protected int coinsPerEnemyKilled = 2;
    protected int etherRewardValue = 10;

    public int GetEtherRewardValue
    {
        get { return etherRewardValue; }
    }

    public int CalculatePlayerCoins(PlayerLastSessionResult result, int enemiesKilled, HeroeData hero, bool doubled)
    {
        int coins = 0;
        if (result == PlayerLastSessionResult.Win)
        {
            coins = coinsPerWin + enemiesKilled * coinsPerEnemyKilled;
        }
        return doubled ? coins * 2 : coins;
    }

    public int GetEtherRewardValueMultipliedByEnemiesKilled(int enemiesKilled)
    {
        return etherRewardValue * enemiesKilled;
    }

    public void UpdateRewards(int coins, int ether)
    {
        ServiceLocator.SaveSystem.SaveCoinsGained(coins);
        ServiceLocator.SaveSystem.SaveEtherBlocksGained(ether);
    }
}
