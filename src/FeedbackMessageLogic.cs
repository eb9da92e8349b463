/*
 * Sends the text in the input field as a GameSparks PLAYER_FEEDBACK_MESSAGE event. On success it
 * switches panels and clears the input. An empty message or a failed response shows an error in
 * errorString instead.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class FeedbackMessageLogic : MonoBehaviour
{
    public InputField messageInput;
    public Text errorString;

    public PanelSwitch panelSwitcher;

    public void SendPlayerFeedback()
    {
        string message = messageInput.text;

        // Only the exact empty string is rejected, so a message made only of spaces is still sent.
        if (message != string.Empty)
        {
            new LogEventRequest().SetEventKey("PLAYER_FEEDBACK_MESSAGE")
                .SetEventAttribute("feedbackMessage", message)
                .Send(SendPlayerFeedbackResponse);

        } else
        {
            errorString.text = "Please type a message";
        }
    }

    private void SendPlayerFeedbackResponse(LogEventResponse response)
    {
        if (!response.HasErrors)
        {
            panelSwitcher.switchGameObjects();
            messageInput.text = string.Empty;

            Debug.Log("Feedback Message send");
        }
        else
        {
            errorString.text = "Oops! Message not sent, do you have internet connection?";
        }
    }
}
