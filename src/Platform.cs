/// <summary>
/// Platform the game runs on.
/// </summary>
public enum Platform
{
    Editor = 0,
    Windows_Standalone,
    MacOS_Standalone,
    iOS,
    WinRT,
    Android,
    Amazon
}
