/*
 * Runs a fixed set of chat cells as a scrolling message list, with the newest message in the last
 * cell. setChatMessage fills the whole list from an array, and updateChatMessage pushes one new
 * message in at the bottom by shifting older ones up. Each cell is styled as the local player's or
 * someone else's by comparing its sender id with GameSparksPlayerData.playerID.
 */
using UnityEngine;

public class ChatTableLogic : MonoBehaviour
{
    public ChatCellLogic[] cells; 

    void Start()
    {
        // GetComponentsInChildren without includeInactive collects only active cells, so the cells
        // must be active when Start runs.
        cells = transform.GetComponentsInChildren<ChatCellLogic>();
    }

    /// <summary>
    /// Blanks and hides every cell, so later fills start from a clean state.
    /// </summary>
    public void clearChatMessages()
    {
        for(int i = 0; i < cells.Length; i ++)
        {
            cells[i].playerID = string.Empty;
            cells[i].PlayerName = string.Empty;
            cells[i].ChatMessage = string.Empty;
            cells[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills from the last cell backwards, so messageData[0] lands in the bottom cell. With 5 cells
    /// and 3 messages, cells 4, 3 and 2 get messages 0, 1 and 2, and cells 1 and 0 are hidden.
    /// </summary>
    public void setChatMessage(PlayerMessageData[] messageData)
    {
        int tempCounter = 0;
        for(int i = cells.Length - 1; i >= 0; i--)
        {
          if(tempCounter < messageData.Length) 
          {
              cells[i].gameObject.SetActive(true);
              if(messageData[tempCounter].playerID == GameSparksPlayerData.playerID)
              {
                cells[i].setCellAsMine();
              }
              else
              {
                cells[i].setCellAsOther();
              }
              cells[i].playerID = messageData[tempCounter].playerID;
              cells[i].PlayerName = messageData[tempCounter].player;
              cells[i].ChatMessage = messageData[tempCounter].messages;
          }
          else
          {
              cells[i].gameObject.SetActive(false);
          }
          tempCounter++; 
        }
    }

    /// <summary>
    /// Moves each cell's content up one slot, dropping what cell 0 held, then writes the new
    /// message into the last cell. A cell copies from its lower neighbour only when that neighbour
    /// is active; otherwise it keeps its current content and visibility.
    /// </summary>
    public void updateChatMessage(string player, string message, string playerID)
    {   

        for(int i = 0; i < cells.Length - 1; i++)
        {   
            if(cells[i + 1].gameObject.activeSelf)
            {
              cells[i].gameObject.SetActive(true);
              cells[i].ChatMessage = cells[i + 1].ChatMessage;
              cells[i].PlayerName = cells[i + 1].PlayerName;
              cells[i].playerID = cells[i + 1].playerID;

              if(cells[i].playerID == GameSparksPlayerData.playerID)
              {
                cells[i].setCellAsMine();
              }
              else
              {
                cells[i].setCellAsOther();
              }
            }  
        }
        cells[cells.Length - 1].gameObject.SetActive(true);
        cells[cells.Length - 1].ChatMessage = message;
        cells[cells.Length - 1].PlayerName = player;
        cells[cells.Length - 1].playerID = playerID;

        if(cells[cells.Length - 1].playerID == GameSparksPlayerData.playerID)
        {
        cells[cells.Length - 1].setCellAsMine();
        }
        else
        {
        cells[cells.Length - 1].setCellAsOther();    
        }
    }

    /// <summary>
    /// One chat entry as handed to setChatMessage: the sender's display name, the message text and
    /// the sender id.
    /// </summary>
    public class PlayerMessageData
    {
        public string player;
        public string messages;
        public string playerID;
    }
}
