/*
 * Builds a random player name from one word of each array. The second word may be empty, which
 * leaves the first word alone.
 */
using System;
using UnityEngine;

public class NameDefiner
{
    private string[] nameArray1 = { "Ninja", "Eagle", "Hotdog", "The King", "Shiny", "User", "Mr awesome", "Random", "Robo", "Ghost", "Lord", "Bubblegum" };
    private string[] nameArray2 = { " Pyjamas", " Fights", " Night", " City", " Hero", " Man", " Forest", " Jungle", " Toy", string.Empty };

    public string GetRandomPlayerName()
    {
        // Reseeds Unity's global random state from the tick count on every call, which also
        // changes what other users of UnityEngine.Random get.
        UnityEngine.Random.InitState(Environment.TickCount);

        string random = nameArray1[UnityEngine.Random.Range(0, nameArray1.Length)];
        random += nameArray2[UnityEngine.Random.Range(0, nameArray2.Length)];

        return random;
    }
}
