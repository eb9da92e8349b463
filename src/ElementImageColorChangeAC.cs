using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the Image on the same object between startColor and targetColor while playing; stopping
/// puts it back to startColor.
/// </summary>
public class ElementImageColorChangeAC : AnimatedElementController
{
    public Color startColor = Color.white;
    public Color targetColor = Color.white;

    private Image image;

    public Image Image
    {
        get
        {
            if (image == null)
            {
                image = GetComponent<Image>();
            }
            return image;
        }
    }

    protected override void ApplyAnimation(float t)
    {
        if (Image == null)
        {
            return;
        }
        Image.color = new Color(
            Mathf.Lerp(startColor.r, targetColor.r, t),
            Mathf.Lerp(startColor.g, targetColor.g, t),
            Mathf.Lerp(startColor.b, targetColor.b, t),
            Mathf.Lerp(startColor.a, targetColor.a, t));
    }
}
