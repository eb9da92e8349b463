// Stand-in for the GameSparks SDK's settings asset (GameSparksSettings).
using UnityEngine;

public class GameSparksSettings : ScriptableObject
{
    public static bool PreviewBuild;
}
