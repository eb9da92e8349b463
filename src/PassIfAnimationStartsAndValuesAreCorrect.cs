/*
 * Works like the single-animation check, but the frame also needs the Animator's movX and movY
 * floats to equal the expected values.
 */
using UnityEngine;


public class PassIfAnimationStartsAndValuesAreCorrect : MonoBehaviour
{
    /// <summary>
    /// Minimalistic version of IntegrationTestComponent which checks for if animations start.
    /// </summary>
    public enum AnimLayer
    {
        BaseLayer,
        UpperBody
    }

    public AnimLayer expectedLayer;
    public string expectedAnimation = "shoot";
    public float expectedMovX = 0;
    public float expectedMovY = 0;

    private Animator animator;

    void Start()
    {
        animator = GetComponentInChildren<Animator>();
    }

    void Update()
    {
        // The floats are compared exactly, so a parameter still at 0.999 against an expected 1
        // does not pass.
        if (animator.GetCurrentAnimatorStateInfo((int)expectedLayer).IsName(expectedAnimation) 
            && animator.GetFloat("movX") == expectedMovX 
            && animator.GetFloat("movY") == expectedMovY)
        {
            IntegrationTest.Pass(this.gameObject);
        }
    }

}
