using UnityEngine;

/// <summary>
/// Sunlight, 0..10: the direct sun of DirectSunLightmap and the light it spreads into the cells
/// around it (the indirect light kept here). Filled by MapManager.ComputeLight.
/// </summary>
public class SunLightmap : MonoBehaviour
{
    public static SunLightmap instance;

    public VoxelLightmap lights { get; private set; }

    DirectSunLightmap direct;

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
        direct = GetComponent<DirectSunLightmap>();
    }

    public int GetLight(Vector3i pos)
    {
        return Mathf.Max(GetLightLow(pos.x, pos.y, pos.z), GetIndirectLight(pos));
    }

    public int GetIndirectLight(Vector3i pos)
    {
        return lights == null ? 0 : lights.GetLight(pos);
    }

    /// <summary>
    /// The direct sun only, for the cheap lighting path.
    /// </summary>
    public int GetLightLow(int x, int y, int z)
    {
        return direct == null || direct.lights == null ? 0 : direct.lights.GetLight(x, y, z);
    }
}
