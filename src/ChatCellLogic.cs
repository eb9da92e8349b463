/*
 * Shows one chat message bubble with the sender's name and text, and styles it by sender.
 * setCellAsMine and setCellAsOther are mirror images: each sets the indicators, shadow, outline
 * and bubble colour to one of two looks, so calling either one fully restyles a reused cell.
 */
using UnityEngine;
using UnityEngine.UI;


public class ChatCellLogic : MonoBehaviour
{
    /// <summary>
    /// Sender id, kept off the inspector; the table compares it with the local player's id to
    /// choose the cell style.
    /// </summary>
    [HideInInspector]
    public string playerID;
    public Text playerName;
    public Text chatMessage;
    public Color selfColor = new Color();
    public Color otherColor = new Color();

    public GameObject playerIndicator;
    public GameObject otherIndicator;


    public Outline selfOutline;
    public Image bubbleColor;
    public GameObject myShadow;

    public string PlayerName
    {
        get{return playerName.text;}
        set{playerName.text = value;}
    }

    public string ChatMessage
    {
        get{return chatMessage.text;}
        set{chatMessage.text = value;}
    }

    /// <summary>
    /// Own-message look: player indicator, shadow and outline on, bubble tinted with selfColor.
    /// </summary>
    public void setCellAsMine()
    {
        playerIndicator.SetActive(true);
        otherIndicator.SetActive(false);
        myShadow.SetActive(true);

        selfOutline.enabled = true;
        bubbleColor.color = selfColor;
    }

    /// <summary>
    /// Other-sender look: the exact opposite of setCellAsMine, with the bubble tinted otherColor.
    /// </summary>
    public void setCellAsOther()
    {
        playerIndicator.SetActive(false);
        otherIndicator.SetActive(true);
        myShadow.SetActive(false);

        selfOutline.enabled = false;
        bubbleColor.color = otherColor;
    }
}
