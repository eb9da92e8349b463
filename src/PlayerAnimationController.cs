using UnityEngine;

/// <summary>
/// Drives a character's Animator from the simulation: the movement blend (movX, movY), the grounded
/// flag, shooting, reloading and hits. Does nothing until Initialize gives it an Animator.
/// </summary>
public class PlayerAnimationController
{
    private Animator animator;

    public void Initialize(Animator _animator)
    {
        animator = _animator;
    }

    public bool IsInitialized()
    {
        return animator != null;
    }

    public void Run(float _horizontal, float _vertical)
    {
        if (!IsInitialized())
            return;

        animator.SetFloat("movX", _horizontal);
        animator.SetFloat("movY", _vertical);
    }

    public void Jump(bool _isGrounded)
    {
        if (!IsInitialized())
            return;

        animator.SetBool("isGrounded", _isGrounded);
    }

    /// <summary>
    /// _fireRate and _isAi are what the callers know of the shot (steps per shot for AIs, the hero's
    /// fire rate otherwise); the animator only needs to know whether it is shooting.
    /// </summary>
    public void Shoot(bool _isShooting, int _fireRate, bool _isAi)
    {
        if (!IsInitialized())
            return;

        animator.SetBool("shoot", _isShooting);
    }

    public void Reload(float _reloadTime)
    {
        if (!IsInitialized())
            return;

        animator.SetTrigger("reload");
    }

    public void Hit()
    {
        if (!IsInitialized())
            return;

        animator.SetTrigger("hit");
    }

    /// <summary>
    /// Back to standing still on the ground, not shooting.
    /// </summary>
    public void ResetAnimations()
    {
        if (!IsInitialized())
            return;

        animator.SetFloat("movX", 0f);
        animator.SetFloat("movY", 0f);
        animator.SetBool("isGrounded", true);
        animator.SetBool("shoot", false);
    }
}
