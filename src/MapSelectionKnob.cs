/*
 * Maps a knob's 0 to 1 value to a map number between 1 and numberOfMaps, shows it and saves it
 * under "Dev-Map". Start restores the saved number, turns the knob to match, then runs the change
 * handler once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MapSelectionKnob : MonoBehaviour
{

    private Text myText;
    public UI_Knob knob;

    public int numberOfMaps = 15;


    private void Start()
    {
        myText = GetComponent<Text>();

        knob.OnValueChanged.AddListener(OnKnobChange);

        var mapNumber = PlayerPrefs.GetInt("Dev-Map", 1);
        knob.knobValue = KnobValueFromMapNumber(mapNumber);
        // The knob turns the other way as its value grows; for example, a value of 0.5 gives 180
        // degrees.
        var newRotation = Quaternion.Euler(new Vector3(0, 0, 360 - 360 * knob.knobValue));
        knob.transform.rotation = newRotation;

        OnKnobChange(knob.knobValue);

    }

    public void OnKnobChange(float value)
    {
        var mapNumber = MapNumberFromKnobValue(value);

        myText.text = string.Format("Map {0}", mapNumber);
        PlayerPrefs.SetInt("Dev-Map", mapNumber);
    }

    private int MapNumberFromKnobValue(float knobValue)
    {
        float minInclusive = 1;
        float maxInclusive = numberOfMaps;

        // With 15 maps, Lerp(1, 15, 0.5) is 8. The reverse InverseLerp(1, 15, 8) gives 0.5, and
        // saved numbers outside the range clamp to 0 or 1.
        return Mathf.RoundToInt(Mathf.Lerp(minInclusive, maxInclusive, knobValue));
    }

    private float KnobValueFromMapNumber(int mapNumber)
    {
        float minInclussive = 1;
        float maxInclussive = numberOfMaps;

        return Mathf.InverseLerp(minInclussive, maxInclussive, mapNumber);
    }
}
