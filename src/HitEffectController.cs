/*
 * Flashes a set of hit images and fades them out. Each Active call raises a shared alpha by a
 * third of maxAlpha, capped at maxAlpha, and enables the images. Update lowers the alpha by half a
 * unit per second and hides the images once it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class HitEffectController : MonoBehaviour
{
    public RawImage[] hitEffect;
    [Range(0,1f)]
    public float maxAlpha;
    private float currentAlpha;

    public void Active()
    {
        // Three quick hits reach the cap: with maxAlpha 0.6 the alpha goes 0.2, 0.4, 0.6, then
        // stays at 0.6.
        currentAlpha += maxAlpha/3;
        if(currentAlpha > maxAlpha)
        {
            currentAlpha = maxAlpha;
        }
        for(int i=0; i<hitEffect.Length; i++)
        {
            if(!hitEffect[i].gameObject.activeInHierarchy)
            {
                hitEffect[i].gameObject.SetActive(true);
            }
            hitEffect[i].color = new Color(hitEffect[i].color.r, hitEffect[i].color.g, hitEffect[i].color.b, currentAlpha);
        }    
    }

    void Update()
    {
        if(currentAlpha <= 0)
        {
            currentAlpha = 0;
            for(int i=0; i<hitEffect.Length; i++)
            {
                hitEffect[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // From 0.6 the fade takes about 1.2 seconds. The alpha can dip below zero for one
            // frame before the branch above clamps it to zero.
            currentAlpha -= Time.deltaTime/2;
            for(int i=0; i<hitEffect.Length; i++)
            {
                hitEffect[i].color = new Color(hitEffect[i].color.r, hitEffect[i].color.g, hitEffect[i].color.b, currentAlpha);
            }
        }
    }
}
