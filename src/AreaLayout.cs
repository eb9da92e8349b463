using System;
using UnityEngine;

/// <summary>
/// GUILayout.BeginArea for a using block.
/// </summary>
public class AreaLayout : IDisposable
{
    public AreaLayout(Rect area)
    {
        GUILayout.BeginArea(area);
    }

    public void Dispose()
    {
        GUILayout.EndArea();
    }
}
