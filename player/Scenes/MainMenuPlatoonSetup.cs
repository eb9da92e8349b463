/*
 * Builds the platoon panel under the main-menu canvas and hands its three managers to the
 * ObjectsForGamesparks holder. The managers go onto the hidden panel first, and the rows, labels
 * and buttons are then created, with each click wired straight to a method on the component that
 * owns the row. Table builds the member rows and the join-request rows the same way, differing
 * only in the click handler it attaches. The panel is returned still inactive.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    // The platoon panel of "MainMenu" ("PlatoonPanel", shown after the login): PlatoonInfoManager ("ChangeTypeButton",
    // "MoreTrophiesButton", "FewerTrophiesButton"), "PlatoonNameInput" + "CreatePlatoonButton", the list "Platoon0".."Platoon4"
    // (PlatoonCellLogic, each with its "JoinButton"), the own platoon's member table "Member0".."Member4" (MemberCellLogic,
    // "KickButton"), "LeaveButton", the waiting area "Request0".."Request2" ("AcceptButton"), the chat table
    // "ChatCell0".."ChatCell4" with "ChatInput" + "SendChatButton", "RefreshButton", and the kicked notice.
    public static class MainMenuPlatoonSetup
    {
        /// <summary>
        /// Row count for the platoon list, the member table and the chat table.
        /// </summary>
        const int listSize = 5;
        /// <summary>
        /// Given to each platoon cell as totalTeamMembers; it is separate from the five member rows
        /// built here.
        /// </summary>
        const int maxMembers = 10;

        public static GameObject Build(GameObject canvas, ObjectsForGamesparks objects)
        {
            GameObject panel = MainMenuSetup.Child(canvas, "PlatoonPanel");
            panel.SetActive(false);
            PlatoonManager platoons = panel.AddComponent<PlatoonManager>();
            PlatoonMembersManager members = panel.AddComponent<PlatoonMembersManager>();
            GameSparksTeamChatManager chat = panel.AddComponent<GameSparksTeamChatManager>();
            // The holder receives the same instances that sit on the panel.
            objects.platoonManager = platoons;
            objects.platoonMembersManager = members;
            objects.teamChatManager = chat;

            GameObject info = MainMenuSetup.Child(panel, "PlatoonInfo");
            platoons.platoonInfo = info.AddComponent<PlatoonInfoManager>();
            platoons.platoonInfo.platoonTypeTxt = MainMenuSetup.Label(info, "PlatoonType", "open");
            platoons.platoonInfo.trophiesAmountTxt = MainMenuSetup.Label(info, "RequiredTrophies", "0");
            MainMenuSetup.Button(info, "ChangeTypeButton", "Open/Closed", platoons.platoonInfo.ChangePlatoonType);
            MainMenuSetup.Button(info, "MoreTrophiesButton", "+", platoons.platoonInfo.IncreaseTrophiesAmount);
            MainMenuSetup.Button(info, "FewerTrophiesButton", "-", platoons.platoonInfo.DecreaseTrophiesAmount);
            // The holder stores the input's GameObject, not the input component.
            objects.inputText = MainMenuSetup.Input(info, "PlatoonNameInput").gameObject;
            MainMenuSetup.Button(info, "CreatePlatoonButton", "Create", platoons.CreatePlatoon);
            MainMenuSetup.Button(panel, "RefreshButton", "Refresh", platoons.Refresh);

            GameObject list = MainMenuSetup.Child(panel, "PlatoonList");
            platoons.platoonCells = new PlatoonCellLogic[listSize];
            for (int i = 0; i < listSize; i++)
            {
                GameObject row = MainMenuSetup.Child(list, "Platoon" + i);
                PlatoonCellLogic cell = row.AddComponent<PlatoonCellLogic>();
                cell.totalTeamMembers = maxMembers;
                cell.platoonManager = platoons;
                cell.teamName = MainMenuSetup.Label(row, "Name", "");
                cell.teamMembers = MainMenuSetup.Label(row, "Members", "");
                cell.closedIcon = MainMenuSetup.Label(row, "ClosedIcon", "closed").gameObject;
                cell.closedIcon.SetActive(false);
                GameObject join = MainMenuSetup.Button(row, "JoinButton", "Join", cell.JoinATeam);
                cell.joinButton = join.GetComponent<Button>();
                // The first Text found under the join button, inactive ones included.
                cell.joinText = join.GetComponentsInChildren<Text>(true)[0];
                // Rows start hidden.
                row.SetActive(false);
                platoons.platoonCells[i] = cell;
            }

            GameObject own = MainMenuSetup.Child(panel, "MyPlatoon");
            members.platoonNameTxt = MainMenuSetup.Label(own, "MyPlatoonName", "");
            members.memberTable = Table(own, "Members", "Member", listSize, "KickButton", "Kick", members, null);
            MainMenuSetup.Button(own, "LeaveButton", "Leave", members.LeavePlatoon);
            // The waiting area has three rows; passing platoons makes Table attach accept handlers
            // instead of kick handlers.
            platoons.waitingTable = Table(own, "WaitingArea", "Request", 3, "AcceptButton", "Accept", members, platoons);

            GameObject chatPanel = MainMenuSetup.Child(own, "Chat");
            GameObject table = MainMenuSetup.Child(chatPanel, "ChatTable");
            // The chat cells are parented under this table but are not stored in any array here.
            chat.chatTable = table.AddComponent<ChatTableLogic>();
            for (int i = 0; i < listSize; i++)
            {
                GameObject bubble = MainMenuSetup.Child(table, "ChatCell" + i);
                ChatCellLogic cell = bubble.AddComponent<ChatCellLogic>();
                cell.playerName = MainMenuSetup.Label(bubble, "Player", "");
                cell.chatMessage = MainMenuSetup.Label(bubble, "Message", "");
                cell.selfColor = Color.green;
                cell.otherColor = Color.white;
                cell.playerIndicator = MainMenuSetup.Label(bubble, "Mine", "(me)").gameObject;
                cell.otherIndicator = MainMenuSetup.Child(bubble, "OtherIndicator");
                cell.bubbleColor = bubble.AddComponent<Image>();
                // The Image and the Outline share the bubble object with ChatCellLogic.
                cell.selfOutline = bubble.AddComponent<Outline>();
            }
            chat.messageInput = MainMenuSetup.Input(chatPanel, "ChatInput");
            MainMenuSetup.Button(chatPanel, "SendChatButton", "Send", chat.SendChatMessage);

            GameObject kicked = MainMenuSetup.Child(panel, "KickedNotice");
            MainMenuSetup.Label(kicked, "KickedText", "You were removed from the platoon");
            // The PanelSwitch lives on the panel itself; its only target is the notice, which the
            // OK button hides.
            objects.platoonKickedPanel = panel.AddComponent<PanelSwitch>();
            objects.platoonKickedPanel.toSwitch = new[] { kicked };
            MainMenuSetup.Button(kicked, "CloseKickedButton", "OK", objects.platoonKickedPanel.disableGameObjects);
            kicked.SetActive(false);
            return panel;
        }

        // A MemberTableLogic of rows with a name and one button: the member table's kick, or the waiting area's accept.
        static MemberTableLogic Table(GameObject parent, string name, string rowName, int size, string buttonName, string buttonText,
            PlatoonMembersManager members, PlatoonManager acceptor)
        {
            GameObject table = MainMenuSetup.Child(parent, name);
            for (int i = 0; i < size; i++)
            {
                GameObject row = MainMenuSetup.Child(table, rowName + i);
                MemberCellLogic cell = row.AddComponent<MemberCellLogic>();
                cell.platoonMembersManager = members;
                cell.teamMember = MainMenuSetup.Label(row, "Name", "");
                if (acceptor == null)
                    cell.kickBtn = MainMenuSetup.Button(row, buttonName, buttonText, cell.KickPlayerOut);
                else
                    cell.kickBtn = MainMenuSetup.Button(row, buttonName, buttonText, () => acceptor.AcceptPlatoonRequest(cell));
            }
            // MemberTableLogic is added after its rows already exist on the same object.
            return table.AddComponent<MemberTableLogic>();
        }
    }
}
