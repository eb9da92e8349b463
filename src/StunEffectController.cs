using UnityEngine;

/// <summary>
/// The screen overlay shown while the hero is stunned.
/// </summary>
public class StunEffectController : MonoBehaviour
{
    public void SetActive(bool _active)
    {
        gameObject.SetActive(_active);
    }
}
