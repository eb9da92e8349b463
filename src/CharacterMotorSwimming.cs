using UnityEngine;

/// <summary>
/// Motor used while the character is in water: holds the move direction and whether to rise, set each
/// frame by CharacterInputController. The character is in water when its map block is a fluid.
/// </summary>
public class CharacterMotorSwimming : MonoBehaviour
{
    public bool inputEmersion;
    public Vector3 inputMoveDirection;

    public bool IsInWater()
    {
        MapModel map = ServiceLocator.mapModel;
        if (map == null)
        {
            return false;
        }
        return map.GetBlock(Vector3i.Floor(transform.position)).IsFluid();
    }
}
