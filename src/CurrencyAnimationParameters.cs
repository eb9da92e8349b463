using UnityEngine;
using TMPro;

/// <summary>
/// Parameters for animating currency being granted
/// </summary>
public struct CurrencyAnimationParameters
{
    /// <summary>
    /// Starting amount for the currency granted
    /// </summary>
    public int start;

    /// <summary>
    /// The target currency amount the starting currency will add up to
    /// </summary>
    public int target;

    /// <summary>
    /// Text target object for animated value alterations
    /// </summary>
    public TextMeshProUGUI targetObject;

    /// <summary>
    /// How long the animation takes before terminating
    /// </summary>
    public float duration;

    /// <summary>
    /// The game object to play the particle effect on
    /// </summary>
    public GameObject animationObject;

    /// <summary>
    /// Defines the type of currency animation to be played
    /// </summary>
    public CurrencyAnimationType currencyAnimationType;

    /// <summary>
    /// Constructor for the animation parameter struct
    /// </summary>
    /// <param name="_start">The starting value of the currency to be granted</param>
    /// <param name="_target">The value up until the currency will add up</param>
    /// <param name="_targetObject">The animated text object</param>
    /// <param name="_duration">The animation's duration</param>
    /// <param name="_animationObject">The game object to play the particle effect on</param>
    /// <param name="_currencyAnimationType">The type of currency animation to play</param>
    public CurrencyAnimationParameters(int _start,
        int _target,
        TextMeshProUGUI _targetObject,
        float _duration,
        GameObject _animationObject,
        CurrencyAnimationType _currencyAnimationType
    )
    {
        // A struct constructor must assign every field before it returns, so adding a field means
        // assigning it here too or the build fails.
        start = _start;
        target = _target;
        targetObject = _targetObject;
        duration = _duration;
        animationObject = _animationObject;
        currencyAnimationType = _currencyAnimationType;
    }

    /// <summary>
    /// Helper for setting all the values of the currency animation parameters
    /// </summary>
    /// <param name="_start">Starting value</param>
    /// <param name="_target">Ending target</param>
    /// <param name="_targetObject">Animated value text object</param>
    /// <param name="_duration">Duration of the animation</param>
    /// <param name="_animationObject">The game object to play the particle effect on</param>
    /// <param name="_currencyAnimationType">The type of currency animation to play</param>
    public void UpdateValues(int _start,
        int _target,
        TextMeshProUGUI _targetObject,
        float _duration,
        GameObject _animationObject,
        CurrencyAnimationType _currencyAnimationType
    )
    {
        // This struct is a value type, so calling this on a copy (a value returned from a
        // property, a method or a list indexer) changes only that copy and the stored parameters
        // keep their old values.
        start = _start;
        target = _target;
        targetObject = _targetObject;
        // The value is stored as given, so zero or negative durations and a target below the start
        // are not rejected here.
        duration = _duration;
        // The references are held, not copied, so a destroyed text or game object still appears
        // non-null to C# checks but compares equal to null through Unity's overloaded equality.
        animationObject = _animationObject;
        currencyAnimationType = _currencyAnimationType;
    }
}
