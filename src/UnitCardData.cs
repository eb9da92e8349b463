/*
 * Unit card asset that adds a skin, right and left hand weapon prefabs, a bullet graphic type and
 * body accessory prefabs. It also holds base and max-level stats and collider box offsets for four
 * movement states, and reports itself as an AI card.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[CreateAssetMenu(fileName = "New Unit", menuName = "Card/Unit", order = 1)]
public class UnitCardData : CardData
{
    [Header("Skin")]
    public Texture skin;

    [Header("Weapons")]
    public GameObject weaponPrefabRightHand;
    public GameObject weaponPrefabLeftHand;
    public BulletGraphicType bulletType;
    public UnitAccesories accesories;

    [Header("Unit Stats")]
    public AiStats stats;

    [Header("Max Level Stats")]
    public AiStats maxLevelStats;

    [Header("Colliders Offsets")]
    public ColliderBoxPerAnimationOffsets standingOffsets;
    public ColliderBoxPerAnimationOffsets covertRunOffsets;
    public ColliderBoxPerAnimationOffsets runOffsets;
    public ColliderBoxPerAnimationOffsets jumpOffsets;

    public override CardType type
    {
        get
        {
            return CardType.AI;
        }
    }

}

/// <summary>
/// Prefab slots, one per body part, with left and right kept apart where the parts come in pairs.
/// </summary>
[System.Serializable]
public class UnitAccesories
{
    public GameObject head;
    public GameObject shoulderR;
    public GameObject shoulderL;
    public GameObject forearmR;
    public GameObject forearmL;
    public GameObject handR;
    public GameObject handL;
    public GameObject chest;
    public GameObject spine;
    public GameObject hip;
    public GameObject thighR;
    public GameObject thighL;
    public GameObject shinR;
    public GameObject shinL;
    public GameObject footR;
    public GameObject footL;
}
