/*
 * Passes the test for this GameObject on a frame where every listed condition holds at once; each
 * condition names a state and a layer whose index is the enum's value, checked on the Animator
 * found here or in children.
 */
using FluentAssertions;
using UnityEngine;


public class PassIfAnimationsArePlayingSimultaneously : MonoBehaviour
{
    /// <summary>
    /// Minimalistic version of IntegrationTestComponent which checks for if animations returns true.
    /// </summary>
    public enum AnimLayer
    {
        BaseLayer,
        UpperBody
    }

    [System.Serializable]
    public class AnimationConditions
    {
        public AnimLayer expectedLayer;
        public string expectedAnimation = "shoot";
    }

    public AnimationConditions[] conditions;

    private Animator animator;

    void Start()
    {
        animator = GetComponentInChildren<Animator>();
        // An empty array would give zero matches equal to a zero length and pass at once, so at
        // least one condition is required.
        conditions.Length.Should().BeGreaterThan(0);
    }

    void Update()
    {
        int matches = 0;
        foreach (var c in conditions)
        {
            if (animator.GetCurrentAnimatorStateInfo((int)c.expectedLayer).IsName(c.expectedAnimation))
            {
                matches++;
            }
        }

        if (matches == conditions.Length)
        {
            IntegrationTest.Pass(this.gameObject);
        }
    }

}
