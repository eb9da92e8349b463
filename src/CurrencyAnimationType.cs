/// <summary>
/// Names one of three currencies: coins, ether or medals; Coins is the default value.
/// </summary>
public enum CurrencyAnimationType
{
    Coins,
    Ether,
    Medals
}
