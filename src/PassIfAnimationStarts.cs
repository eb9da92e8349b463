/*
 * On any frame where the Animator found on this object or its children at Start is in the named
 * state, the test passes for this GameObject; the layer index is the enum's value.
 */
using UnityEngine;


public class PassIfAnimationStarts : MonoBehaviour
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
    
    private Animator animator;

    void Start()
    {
        animator = GetComponentInChildren<Animator>();
    }

    void Update()
    {
        if (animator.GetCurrentAnimatorStateInfo((int)expectedLayer).IsName(expectedAnimation))
        {
            IntegrationTest.Pass(this.gameObject);
        }
    }
    
}
