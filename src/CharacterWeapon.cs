using UnityEngine;

/// <summary>
/// A weapon model held in a character's hand bone: the spawner gives it the Animator of the character
/// holding it and marks the left one of a pair as the second-hand weapon.
/// </summary>
public class CharacterWeapon : MonoBehaviour
{
    public Animator aiAnimator;
    public bool isSecondHandWeapon;
}
