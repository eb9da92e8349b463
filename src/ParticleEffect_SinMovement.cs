/*
 * Bobs the effect up and down along a cosine curve while its SpellBody is on. Each time the effect
 * is enabled, it restarts from its original local position with phase zero.
 */
using UnityEngine;

public class ParticleEffect_SinMovement : ParticleEffectCall
{
    Vector3 startPos;
    public float maxHeightPosition;
    public float speed;
    public float speedY;
    public float lowerHeightPosition;
    float SineY;

    float SineValue;
    public override void Awake()
    {
        startPos = this.transform.localPosition;
    }

    public override void OnEnable()
    {
        SineValue = 0;
        this.transform.localPosition = startPos;
        SineY = 0;
    }
    public override void Move(float _delta)
    {
     

        //local y
        SineValue += (speedY * _delta);

        SineY = Mathf.Cos(SineValue);

       
        // The target height ranges over lowerHeightPosition plus or minus maxHeightPosition; for
        // example, lower 1, max 0.5 and phase 0 give 1.5.
        float posY = lowerHeightPosition + (SineY * maxHeightPosition);

        this.transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(transform.localPosition.x, posY, transform.localPosition.z), speed * _delta);
    }


}
