/*
 * Serializable holder for an end-of-match picture id, defaulting to -1.
 */
using UnityEngine;

[System.Serializable]
public class EndMatchImage
{
    public int pictureID = -1;
}
