using UnityEngine;

/// <summary>
/// The hero's first-person hands and weapon, parented to the camera: plays the fire and reload
/// animations on the Animator of the hands model; weaponTip is where the muzzle effects appear.
/// </summary>
public class CharacterWeaponAnimation : MonoBehaviour
{
    public Transform weaponTip;

    public void Fire()
    {
        Animator animator = GetComponentInChildren<Animator>();
        if (animator != null)
            animator.SetTrigger("fire");
    }

    public void Reload()
    {
        Animator animator = GetComponentInChildren<Animator>();
        if (animator != null)
            animator.SetTrigger("reload");
    }
}
