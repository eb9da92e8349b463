/*
 * Holds the image and text references of a card information pop-up for other code to fill in.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InfoPopUp : MonoBehaviour
{
    public Image cardImage;
    public Image cardBG;
	public TextMeshProUGUI nameText;
	public TextMeshProUGUI descriptionText;
}
