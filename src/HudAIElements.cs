/*
 * Holds two UI Image references: a card background and a character sprite.
 */
using UnityEngine.UI;
using UnityEngine;

public class HudAIElements : MonoBehaviour 
{
    public Image uiCardBackground;
    public Image characterSprite;
}
