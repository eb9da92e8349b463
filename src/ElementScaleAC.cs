using UnityEngine;

/// <summary>
/// Pulses the element's scale between startScale and targetScale while playing; stopping puts it
/// back to startScale.
/// </summary>
public class ElementScaleAC : AnimatedElementController
{
    public Vector3 startScale = Vector3.one;
    public Vector3 targetScale = new Vector3(1.2f, 1.2f, 1.2f);

    protected override void ApplyAnimation(float t)
    {
        transform.localScale = Vector3.Lerp(startScale, targetScale, t);
    }
}
