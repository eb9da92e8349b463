/*
 * Holds inspector-assigned references for one belt AI entry: animator, button script, avatar
 * images, fill bar, upgrade arrow and level and card-count texts.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MainBeltAisReferences : MonoBehaviour {

    public Animator animator;
    public HudMainMenuButtonV2 buttonScript;
    public Image avatarBG;
    public Image avatarImage;
    public Image fillBar;
    public GameObject upgradeAvailableArrow;

    public TextMeshProUGUI levelText;
    public TextMeshProUGUI amountOfCards;
}
