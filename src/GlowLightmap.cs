using UnityEngine;

/// <summary>
/// Light spread from glowing blocks, 0..10. Filled by MapManager.ComputeLight.
/// </summary>
public class GlowLightmap : MonoBehaviour
{
    public static GlowLightmap instance;

    public VoxelLightmap lights { get; private set; }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Drops every stored light.
    /// </summary>
    public void Clear(Map map)
    {
        lights = new VoxelLightmap(map);
    }

    public int GetLight(Vector3i pos)
    {
        return lights == null ? 0 : lights.GetLight(pos);
    }
}
