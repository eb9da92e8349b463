/*
 * On each Move, rotates by the fixed speedX, speedY and speedZ angles, then passes the same delta
 * to every child effect.
 */
using UnityEngine;

public class ParticleEffect_Rotation : ParticleEffectCall
{
    public float speedX, speedY, speedZ;
    public ParticleEffectCall[] childrenObject;

    public override void Move(float _delta)
    {
        transform.Rotate(new Vector3(speedX, speedY, speedZ));

        for (int j = 0; j < childrenObject.Length; j++)
        {
            childrenObject[j].Move(_delta);
        }
    }
}
