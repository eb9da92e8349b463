using UnityEngine;

public class ShowBoundingVolume : MonoBehaviour
{
    public Renderer myRenderer;

    //all we need are these two coordinates to define our box
    public Vector3 min;
    public Vector3 max;

    void Start()
    {
        if (myRenderer == null)
        {
            // Falls back to the first active Renderer in the scene, which need not be on this
            // object.
            myRenderer = FindObjectOfType<Renderer>();
        }
    }

    void Update()
    {
        if (myRenderer != null)
        {
            // World-space axis-aligned bounds, refreshed every frame.
            min = myRenderer.bounds.min;
            max = myRenderer.bounds.max;
        }
    }
}
