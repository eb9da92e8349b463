using System;
using UnityEngine;

/// <summary>
/// GUILayout.BeginHorizontal/EndHorizontal for a using block, with flexibleSpacesBefore flexible spaces
/// ahead of the content and flexibleSpacesAfter after it.
/// </summary>
public class HorizontalLayout : IDisposable
{
    readonly int flexibleSpacesAfter;

    public HorizontalLayout(int flexibleSpacesBefore, int flexibleSpacesAfter)
    {
        this.flexibleSpacesAfter = flexibleSpacesAfter;
        GUILayout.BeginHorizontal();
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
        GUILayout.EndHorizontal();
    }
}
