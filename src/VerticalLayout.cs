using System;
using UnityEngine;

/// <summary>
/// GUILayout.BeginVertical/EndVertical for a using block, with flexibleSpacesBefore flexible spaces
/// ahead of the content and flexibleSpacesAfter after it.
/// </summary>
public class VerticalLayout : IDisposable
{
    readonly int flexibleSpacesAfter;

    public VerticalLayout(int flexibleSpacesBefore, int flexibleSpacesAfter)
    {
        this.flexibleSpacesAfter = flexibleSpacesAfter;
        GUILayout.BeginVertical();
        for (int i = 0; i < flexibleSpacesBefore; i++)
        {
            GUILayout.FlexibleSpace();
        }
    }

    public void Dispose()
    {
        for (int i = 0; i < flexibleSpacesAfter; i++)
        {
            GUILayout.FlexibleSpace();
        }
        GUILayout.EndVertical();
    }
}
