using UnityEngine;

/// <summary>
/// Sunlight falling straight down from the sky: 10 in every transparent cell with open sky
/// above, else 0. Filled by MapManager.ComputeLight.
/// </summary>
public class DirectSunLightmap : MonoBehaviour
{
    public static DirectSunLightmap instance;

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
