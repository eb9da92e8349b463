/*
 * Scrolls a texture on this object's own material instance by fixed amounts on each fixed step,
 * without scaling by time.
 */
using UnityEngine;
using UnityEngine.UI;


public class TextureOffset : MonoBehaviour
{
    public string textureName;
    public float speedX;
    public float speedY;
    Material mat;
    Vector2 offset;


    void Start()
    {
        mat = this.gameObject.GetComponent<MeshRenderer>().material;
    }

    void FixedUpdate()
    {
        offset = new Vector2(offset.x + speedX,offset.y +speedY);
        mat.SetTextureOffset(textureName, offset);
    }
}
