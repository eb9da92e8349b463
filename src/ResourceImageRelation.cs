using UnityEngine;

/// <summary>
/// One tier of loot art: amounts up to resourceCap show imageRelated.
/// </summary>
[System.Serializable]
public class ResourceImageRelation
{
    public int resourceCap;
    public Sprite imageRelated;
}
