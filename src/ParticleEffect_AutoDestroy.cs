/*
 * Destroys its GameObject after 60 FixedUpdate calls.
 */
using UnityEngine;

public class ParticleEffect_AutoDestroy : MonoBehaviour
{
    int timeTodestroy = 60;
    void FixedUpdate()
    {
        timeTodestroy--;

        if (timeTodestroy <= 0) Destroy(this.gameObject);
    }

}
