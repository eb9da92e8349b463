/*
 * Toggles a saved 0/1 setting, showing matching text, a red or green colour and the map knob only
 * when the setting is 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapAllowRandom : MonoBehaviour
{
    private int chosen;

    public Text buttonText;
    public Image selfImage;

    public GameObject MapKnob;

    private const string mapsRandomKey = "mapsRandom";

    private string[] text = new string[]
    {
        "<b>Using</b> random Maps per level", "<b>Not Using</b> random Maps per level",
    };

   
    private void Awake()
    {
        chosen = PlayerPrefs.GetInt (mapsRandomKey, 0);
        ShowAppropriateText();
    }

    public void OnButtonPressed()
    {
        // 1 - chosen flips between 0 and 1. The text array is indexed by chosen, so it must stay
        // in that range.
        chosen = 1 - chosen;
        ShowAppropriateText();

        PlayerPrefs.SetInt(mapsRandomKey, chosen);
    }

    private void ShowAppropriateText()
    {
        buttonText.text = text[chosen];

        if (chosen == 0)
        {
           selfImage.color = Color.red;
           MapKnob.SetActive(false);
        } else
        {
            MapKnob.SetActive(true);
            selfImage.color = Color.green;
        }
            
    }


}
