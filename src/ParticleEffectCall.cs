/*
 * Base for SpellBody effects. Activate shows or hides the whole GameObject, while Move, Awake and
 * OnEnable are empty hooks that subclasses override.
 */
using UnityEngine;
using UnityEngine.UI;


public abstract class ParticleEffectCall : MonoBehaviour
{

    public virtual void Move(float _delta)
    {

    }

    public void Activate(bool on)
    {
        if (this.gameObject != null)
        {
            this.gameObject.SetActive(on);
          
        }



    }

    public virtual void Awake()
    {

    }

    public virtual void OnEnable()
    {


    }

}
