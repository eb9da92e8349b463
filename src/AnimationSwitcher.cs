/*
 * Sets Animator parameters from a numeric animation id, one switch case per id. Each case writes
 * fixed values to the float parameters "movX" and "movY" and the bool "isGrounded"; the Animator's
 * own transitions then pick the clip.
 */
using UnityEngine;

/// <summary>
/// Switcher de animaciones.
/// </summary>
public class AnimationSwitcher : MonoBehaviour
{
    /// <summary>
    /// Every case writes to this, so it must be assigned before SwitchAnimation is called.
    /// </summary>
    public Animator animator;

    /// <summary>
    /// Maneja las diferentes animaciones gracias a sus parámetros
    /// </summary>
    /// <param name="_animation">Identifica la animación a reproducir</param>
    public void SwitchAnimation(int _animation)
    {
        // Only ids 0 to 5 have a case; any other value matches nothing and leaves the Animator's
        // parameters unchanged.
        switch(_animation)
        {
            case 0:
            {
                animator.SetFloat("movX", 0);
                animator.SetFloat("movY", 0);
                animator.SetBool("isGrounded", true);
                break;
            }
            case 1:
            {
                animator.SetFloat("movX", 0);
                animator.SetFloat("movY", 0.5f);
                animator.SetBool("isGrounded", true);
                break;
            }
            case 2:
            {
                animator.SetFloat("movX", 0);
                animator.SetFloat("movY", 1);
                animator.SetBool("isGrounded", true);
                break;
            }
            case 3:
            {
                // Case 3 only clears isGrounded, so movX and movY keep whatever values an earlier
                // call set.
                animator.SetBool("isGrounded", false);
                break;
            }
            case 4:
            {
                // Cases 4 and 5 differ only in the sign of movX (1 and -1), with movY at 1 in
                // both.
                animator.SetFloat("movX", 1);
                animator.SetFloat("movY", 1);
                animator.SetBool("isGrounded", true);
                break;
            }
            case 5:
            {
                animator.SetFloat("movX", -1);
                animator.SetFloat("movY", 1);
                animator.SetBool("isGrounded", true);
                break;
            }
        }
    }
}
