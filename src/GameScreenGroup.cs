/// <summary>
/// Three screen groups, splash, menu and gameplay; SplashScreens is the default value.
/// </summary>
public enum GameScreenGroup
{
    SplashScreens,
    MenuScreens,
    GamePlayScreens
}
