/*
 * Lowers the V offset of the named texture on the assigned material by speed per second on each
 * fixed step.
 */
using UnityEngine;

public class ParticleEffect_TextureOffset : MonoBehaviour
{
    public string textureName;
    public Material mat;
    public float speed;
    Vector2 v2 = new Vector2(0f, 0f);

    void MoveOffSet()
    {
        v2.y -= Time.deltaTime * speed;
        mat.SetTextureOffset(textureName, v2);
    }

    void FixedUpdate()
    {
        MoveOffSet();
    }

}
