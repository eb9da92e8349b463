/*
 * Toggles a saved "dev-rgn" value between the two entries of values, labelling the button with the
 * matching text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerLocationButton : MonoBehaviour
{
    private int chosen;
    private Text buttonText;

    private string[] text = new string[]
    {
        "Using <b>US</b> Server", "Using <b>EU</b> Server",
    };

    private int[] values = new int[] { 1, 0 };

    public void Start()
    {
        var savedValue = PlayerPrefs.GetInt("dev-rgn", values[0]);
        // A stored 1, or nothing stored, selects index 0. Any other stored value selects index 1.
        chosen = savedValue == values[0] ? 0 : 1;

        buttonText = GetComponentInChildren<Text>();
        ShowAppropriateText();

        var myButton = GetComponent<Button>();
        myButton.onClick.AddListener(OnButtonPressed);
    }

    public void OnButtonPressed()
    {
        chosen = 1 - chosen;
        ShowAppropriateText();

        PlayerPrefs.SetInt("dev-rgn", values[chosen]);
    }

    private void ShowAppropriateText()
    {
        buttonText.text = text[chosen];
    }
}
