/*
 * Defines step definitions for login scenarios. The development-build step creates a MockLogin in
 * the login field, and every later step calls it or reads its LoginMessages, so that Given step
 * must run first.
 */
using System.Linq;
using Cuke4Nuke.Framework;
using FluentAssertions;
using NUnit.Framework;

public class sd_login
{
    IHudLogin login;

    [Given(@"^that I am running a development build$")]
    public void ThatIamRunningADevelopmentBuild()
    {
        login = new MockLogin();
    }

    [Given(@"^that the game tries to log me in$")]
    public void ThatTheGameTriesToLogMeIn()
    {
        login.OnLogin();
    }

    [Given(@"^I get no response from the server$")]
    public void IGetNoResponseFromTheServer()
    {
        // Only OnLogin calls made after this flag is set can see it.
        login.forceFailLogin = true;
    }


    [Given(@"^that I lost connection$")]
    public void ThatILostConnection()
    {
        // Sets the message state directly, without an OnLogin call.
        login.LoginMessages = LoginMessages.Disconnected;
    }

    [When(@"^I successfully log in$")]
    public void ISuccessfullyLogIn()
    {
        // This When step only checks the state; it does not log in.
        login.LoginMessages.Should().Be(LoginMessages.LoggedIn);
    }

    [When(@"^the game tries to log me in$")]
    public void TheGameTriesToLogMeIn()
    {
        login.OnLogin();
    }


    [Then(@"^I should get a message telling me I can't connect$")]
    public void IShouldGetAMessageTellingMeICantConnect()
    {
        login.LoginMessages.Should().Be(LoginMessages.CantConnect);
    }

    [Then(@"^I should be logged in$")]
    public void IShouldBeLoggedIn()
    {
        login.LoginMessages.Should().Be(LoginMessages.LoggedIn);
    }

    /// <summary>
    /// Marked Pending with an empty body, so this step checks nothing.
    /// </summary>
    [Pending]
    [Then(@"^I should be taken to the main menu$")]
    public void IShouldBeTakenToTheMainMenu()
    {
    }
}
