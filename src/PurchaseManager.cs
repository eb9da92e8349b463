using UnityEngine;

/// <summary>
/// Medal packs sold in the shop: the number of medals each of the four packs gives.
/// </summary>
public class PurchaseManager : MonoBehaviour
{
    public int medalsForPack1;
    public int medalsForPack2;
    public int medalsForPack3;
    public int medalsForPack4;
}
