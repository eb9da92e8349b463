using UnityEngine;

/// <summary>
/// The outline effect on the hero's eye (camera); EyeLocation keeps a reference to it.
/// </summary>
public class OutlineSystem : MonoBehaviour
{
}
