using UnityEngine;

/// <summary>
/// Represents a timer duration with hours and minutes.
/// Duration can be between 0 hours and 24 hours.
/// </summary>
[System.Serializable]
public struct TimerDuration
{
    /// <summary>
    /// The number of hours of the duration, range is [0, 24].
    /// </summary>
    [Range(0, 24)]
    public int hoursOfDuration;
    
    /// <summary>
    /// The number of minutes of the duration, range is [0, 60].
    /// </summary>
    [Range(0, 60)]
    public int minutesOfDuration;

    /// <summary>
    /// A copy constructor.
    /// </summary>
    /// <param name="other">The TimerDuration that you want to copy.</param>
    public TimerDuration(TimerDuration other)
    {
        // Copies the fields directly, so values outside the Range attributes are not clamped.
        this.hoursOfDuration = other.hoursOfDuration;
        this.minutesOfDuration = other.minutesOfDuration;
    }

    /// <summary>
    /// Range attributes only limit values in the Inspector, and the result here is unchecked.
    /// </summary>
    public int GetDurationInSeconds()
    {
        // For example, 2 hours 30 minutes gives 9000 seconds. The maximum, 24 hours 60 minutes,
        // gives 90000.
        return hoursOfDuration * 3600 + minutesOfDuration * 60;
    }
}
