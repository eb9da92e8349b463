/*
 * Drives the platoon screens of the main menu on two devices that share one backend, using
 * BackendTests' scripted commands: type into a field, click a button, or let frames pass. Each
 * test then reads texts back and looks objects up by path. Tests switch devices with Login and
 * check that each side sees the other's actions: creating, joining, leaving, requests, kicks and
 * chat.
 */
using Player;
using UnityEngine;
using Xunit;
using static BackendTests;

// Platoons and team chat with two devices on one backend, each run of "MainMenu" as the player plays it.
public class PlatoonTests
{
    /// <summary>
    /// A fresh device always types the name and logs in. A returning device does so only if the
    /// login field is on screen; otherwise it is taken as still logged in.
    /// </summary>
    static void Login(string device, bool fresh, string name)
    {
        StartDevice(device, fresh);
        if (fresh || Commands.Find("LoginInput") != null)
            Play("type LoginInput " + name, "click LoginButton", "frames 10");
    }

    static void Create(string platoon)
    {
        Play("type PlatoonNameInput " + platoon, "click CreatePlatoonButton", "frames 10");
    }

    [Fact]
    public void TwoPlayersCreateJoinAskAcceptKickAndLeavePlatoons()
    {
        Login("device-a", true, "Alice");
        Create("Wolves");
        Login("device-b", false, "Bob");
        Create("Wolves");
        // Platoon names are unique across the backend, so Bob's second "Wolves" is refused with a
        // pop-up that must be closed before the list is read.
        Assert.Equal("Clan name is already taken", TextOf("ErrorText"));
        Play("click ClosePopUpButton");
        Assert.Equal("Wolves", TextOf("Platoon0/Name"));
        Assert.Equal("1/10", TextOf("Platoon0/Members"));
        Play("click Platoon0/JoinButton", "frames 10");
        Assert.Equal("Bob", TextOf("Member1/Name"));
        Play("click LeaveButton", "frames 10");
        Assert.Null(Commands.Find("Member0/Name"));

        Login("device-a", false, "Alice");
        // ChangeTypeButton is clicked before Create here and in the next test, the two places
        // where a closed platoon is expected. Joining it below only files a request.
        Play("click LeaveButton", "frames 10", "click ChangeTypeButton", "click MoreTrophiesButton", "click MoreTrophiesButton");
        Create("Bears");
        Assert.NotNull(Commands.Find("Platoon0/ClosedIcon"));
        Login("device-b", false, "Bob");
        Play("click Platoon0/JoinButton", "frames 10");
        Assert.Null(Commands.Find("Member0/Name"));

        Login("device-a", false, "Alice");
        Assert.Equal("Bob", TextOf("Request0/Name"));
        Play("click Request0/AcceptButton", "frames 10");
        Assert.Equal(new[] { "Alice", "Bob" }, new[] { TextOf("Member0/Name"), TextOf("Member1/Name") });
        Assert.Null(Commands.Find("Request0/Name"));
        Play("click Member1/KickButton", "frames 10");
        Assert.Null(Commands.Find("Member1/Name"));
    }

    // A closed platoon takes no one directly: a request waits (once) until its owner accepts it.
    [Fact]
    public void AClosedPlatoonKeepsRequestsInItsWaitingListUntilTheOwnerAccepts()
    {
        Login("device-a", true, "Alice");
        Play("click ChangeTypeButton");
        Create("Bears");
        Login("device-b", false, "Bob");
        // The manager is called directly instead of through buttons. Two frames are run for the
        // backend reply, and the error is read from the same pop-up text the buttons use.
        PlatoonManager platoons = Object.FindObjectOfType<PlatoonManager>();
        platoons.JoinClan("Bears");
        EngineHost.RunFrames(2);
        Assert.Equal("The player is not the owner of the team", TextOf("ErrorText"));
        platoons.SendPlatoonRequest("Bears");
        platoons.SendPlatoonRequest("Bears");
        EngineHost.RunFrames(2);
        Assert.Equal("Your request has been sent already \n Pending for approval...", TextOf("ErrorText"));
        Assert.Null(Commands.Find("Member0/Name"));
    }

    [Fact]
    public void TeamChatReachesBothMembersNewestAtTheBottom()
    {
        Login("device-a", true, "Alice");
        Create("Wolves");
        Login("device-b", false, "Bob");
        Play("click Platoon0/JoinButton", "frames 10", "type ChatInput Hi", "click SendChatButton", "frames 12");
        // Chat cells run oldest to newest, with the newest in cell 4, so each new message pushes
        // the earlier one up a cell.
        Assert.Equal("Hi", TextOf("ChatCell4/Message"));
        Login("device-a", false, "Alice");
        Play("type ChatInput \"Welcome Bob\"", "click SendChatButton", "frames 12");
        Assert.Equal(new[] { "Bob", "Hi" }, new[] { TextOf("ChatCell3/Player"), TextOf("ChatCell3/Message") });
        Assert.Equal(new[] { "Alice", "Welcome Bob" }, new[] { TextOf("ChatCell4/Player"), TextOf("ChatCell4/Message") });
        Assert.NotNull(Commands.Find("ChatCell4/Mine"));
        Assert.Null(Commands.Find("ChatCell3/Mine"));
    }
}
