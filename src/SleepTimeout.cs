/*
 * Sets the screen sleep timeout to the largest int value on Awake.
 */
using System;
using UnityEngine;

public class SleepTimeout : MonoBehaviour
{
    private void Awake()
    {
        Screen.sleepTimeout = Int32.MaxValue;
    }
}
