/*
 * Bundles public references to one character-select card's name, stats and limit texts, avatar
 * images and button, with no logic.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectCardReferences : MonoBehaviour
{
    public TextMeshProUGUI heroeName;
    public HudCharacterSelectButton button;
    public TextMeshProUGUI statsValue;
    public TextMeshProUGUI spellsLimitValue;
    public TextMeshProUGUI unitssLimitValue;
    public Image avatarBG;
    public Image avatarImage;
}
