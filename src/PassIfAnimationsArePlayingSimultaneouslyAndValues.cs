/*
 * Passes the test for this GameObject on a frame where every condition's state is current on its
 * layer at the same time. Conditions marked inBlendTree also need the Animator's movX and movY
 * floats to equal the shared expected values exactly.
 */
using FluentAssertions;
using UnityEngine;


public class PassIfAnimationsArePlayingSimultaneouslyAndValues : MonoBehaviour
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
        public bool inBlendTree;
        public string expectedAnimation = "shoot";
    }
    

    public AnimationConditions[] conditions;
    public float expectedMovX =  0;
    public float expectedMovY =  0;

    private Animator animator;

    void Start()
    {
        animator = GetComponentInChildren<Animator>();
        // With no conditions, zero matches would equal a zero length and pass immediately, so at
        // least one is required.
        conditions.Length.Should().BeGreaterThan(0);
    }

    void Update()
    {
        int matches = 0;
        foreach (var c in conditions)
        {
            // Both expected floats are shared by every flagged condition, so two blend-tree
            // conditions cannot expect different movement values.
            if (c.inBlendTree)
            {
                if (animator.GetCurrentAnimatorStateInfo((int)c.expectedLayer).IsName(c.expectedAnimation) &&   
                        animator.GetFloat("movX") == expectedMovX && animator.GetFloat("movY") == expectedMovY)
                {
                    matches++;
                }
            }
            else
            {
                if (animator.GetCurrentAnimatorStateInfo((int)c.expectedLayer).IsName(c.expectedAnimation))
                {
                    matches++;
                }
            }
        }

        if (matches == conditions.Length)
        {
            IntegrationTest.Pass(this.gameObject);
        }
    }

}
