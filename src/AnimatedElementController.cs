using UnityEngine;

/// <summary>
/// Base of the looping UI animations ("AC"): while playing, the progress runs from 0 to 1 over
/// duration and, if loop is set, back and forth after that. Subclasses apply the value.
/// </summary>
public class AnimatedElementController : MonoBehaviour
{
    public float duration = 0.5f;
    public bool loop = true;

    protected bool isPlaying;
    protected float elapsedTime;

    /// <summary>
    /// Share of the first pass already played: 0 when stopped, 1 once duration has passed.
    /// </summary>
    public float GetAnimationProgress()
    {
        if (duration <= 0f)
        {
            return isPlaying ? 1f : 0f;
        }
        return Mathf.Clamp01(elapsedTime / duration);
    }

    public void SwitchAnimation(bool play)
    {
        if (play)
        {
            Play();
        }
        else
        {
            Stop();
        }
    }

    public void Play()
    {
        isPlaying = true;
        elapsedTime = 0f;
        ApplyAnimation(0f);
    }

    public void Stop()
    {
        isPlaying = false;
        elapsedTime = 0f;
        ApplyAnimation(0f);
    }

    protected virtual void Update()
    {
        if (!isPlaying)
        {
            return;
        }
        elapsedTime += Time.deltaTime;
        ApplyAnimation(CurrentValue());
    }

    float CurrentValue()
    {
        if (duration <= 0f)
        {
            return 1f;
        }
        if (!loop)
        {
            return Mathf.Clamp01(elapsedTime / duration);
        }
        float cycle = elapsedTime % (2f * duration);
        return cycle <= duration ? cycle / duration : 2f - cycle / duration;
    }

    /// <summary>
    /// t is 0 at the start pose and 1 at the target pose.
    /// </summary>
    protected virtual void ApplyAnimation(float t)
    {
    }
}
