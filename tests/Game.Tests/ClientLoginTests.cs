/*
 * Logging in against the servers' stand-in: the login service, the forced update, verify and
 * create, the client's error report, changing the account and the log-in again after the game
 * server restarts.
 */
using Game.NetObject;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Logs the in-process client into a server process started fresh for each test, then checks
    /// the screens and player data it ends on. Each ServerProcess constructor returns only once the
    /// server has printed that its login service is on. The client is stopped in finally before the
    /// using block kills the server, so no test's client ever talks to another test's server. The
    /// "net" collection makes xUnit run these tests one at a time, and never alongside
    /// ClientStartTests, which use the same process-wide singletons.
    /// </summary>
    [Collection("net")]
    public class ClientLoginTests
    {
        [Fact]
        public void NewAccountIsAskedForANameAndEntersTheLobbyUnderIt()
        {
            using (var server = new ServerProcess())
            {
                try
                {
                    ClientHarness.Start(ClientHarness.PcConfig(server));
                    // An account holding characters that an address gives a meaning to.
                    PlayerPrefs.SetString("account", "wolf&1+2=3#4");
                    // ClientHarness.Start only loads the scene, and GameMain is added in the first
                    // frame, which WaitScreen runs here. So the account stored just above is
                    // already in PlayerPrefs when the client first starts.
                    var login = ClientHarness.WaitScreen<LoginUI>("LoginUI");
                    Assert.False(((GameObject)ClientHarness.Field(login, "downObj")).activeSelf);
                    ClientHarness.Until(() => GameMain.singleton.loginData != null);
                    login.OnEnterGameClick();
                    var register = ClientHarness.WaitScreen<RegisterUI>("RegisterUI");
                    var name = (InputField)ClientHarness.Field(register, "inputName");
                    var tip = (Text)ClientHarness.Field(register, "txtTip");
                    // Each refused name must set the tip inside OnOkClick itself, because no frame
                    // runs between the click and the assert. Clearing the tip afterwards keeps one
                    // refusal's message from passing for the next name.
                    foreach (string refused in new[] { "abc", "abcdefghijklmno", "官方的人" })
                    {
                        name.text = refused;
                        register.OnOkClick();
                        Assert.NotEqual("", tip.text);
                        tip.text = "";
                    }
                    name.text = "Tester";
                    register.OnOkClick();
                    var main = ClientHarness.WaitScreen<MainUI>("MainUI");
                    Assert.Equal("Tester", Player.Me.baseInfo.name);
                    // The account's &, +, = and # characters come back unchanged after the login
                    // and create round trip.
                    Assert.Equal("wolf&1+2=3#4", Player.Me.baseInfo.account);
                    Assert.Equal("Tester", ((Text)ClientHarness.Field(main, "txtName")).text);

                    // An error logged on the client is looked for in the server's output, where
                    // its error report lands. Start reset maxSendErrorCount to 5, so earlier tests
                    // cannot have used up the reports.
                    Debug.LogError("broken screen");
                    ClientHarness.Until(() => server.Said("broken screen"));
                }
                finally
                {
                    ClientHarness.Stop();
                }
            }
        }

        [Fact]
        public void OldClientStopsAtTheUpdateMessageBox()
        {
            using (var server = new ServerProcess("-exeVersion 9.9 -exeUrl http://127.0.0.1/setup"))
            {
                try
                {
                    ClientHarness.Start(ClientHarness.PcConfig(server));
                    var login = ClientHarness.WaitScreen<LoginUI>("LoginUI");
                    ClientHarness.Until(() => GameMain.singleton.loginData != null);
                    // With the server started on -exeVersion 9.9, the client shows message box 3
                    // once its login data has arrived.
                    Assert.Equal(3, ClientHarness.WaitScreen<MessageBox>("MessageBox").msgId);
                    login.OnEnterGameClick();
                    // A second of frames gives any connection the click might start time to
                    // appear. The channel staying null means none was opened.
                    ClientHarness.Wait(1);
                    Assert.Null(ClientNetMgr.singleton.channel);
                }
                finally
                {
                    ClientHarness.Stop();
                }
            }
        }

        [Fact]
        public void ChangedAccountIsANewOneThatCannotTakeTheFirstPlayersName()
        {
            using (var server = new ServerProcess())
            {
                try
                {
                    ClientHarness.EnterLobby(server, "First");
                    string first = Player.Me.baseInfo.account;
                    ClientHarness.Screen<MainUI>("MainUI").OnSystemClick();
                    ClientHarness.WaitScreen<SystemSetUI>("SystemSetUI").OnQuitClick();
                    var login = ClientHarness.WaitScreen<LoginUI>("LoginUI");
                    ClientHarness.Until(() => GameMain.singleton.loginData != null);
                    // Changing the account brings up a new LoginUI. So the screen is fetched again
                    // and the login data awaited again before entering.
                    login.OnChangeAccountClick();
                    login = ClientHarness.WaitScreen<LoginUI>("LoginUI");
                    ClientHarness.Until(() => GameMain.singleton.loginData != null);
                    login.OnEnterGameClick();
                    var register = ClientHarness.WaitScreen<RegisterUI>("RegisterUI");
                    var name = (InputField)ClientHarness.Field(register, "inputName");
                    var tip = (Text)ClientHarness.Field(register, "txtTip");
                    name.text = "First";
                    register.OnOkClick();
                    // The refusal of a name that another account's player already holds arrives
                    // over frames, so the tip is waited for rather than read right after the
                    // click.
                    ClientHarness.Until(() => tip.text == ClientString.singleton.GetClientString(30014));
                    name.text = "Second";
                    register.OnOkClick();
                    ClientHarness.WaitScreen<MainUI>("MainUI");
                    Assert.Equal("Second", Player.Me.baseInfo.name);
                    Assert.NotEqual(first, Player.Me.baseInfo.account);
                }
                finally
                {
                    ClientHarness.Stop();
                }
            }
        }

        [Fact]
        public void RestartedGameServerIsLoggedInAgainAndTheLobbyWorks()
        {
            using (var server = new ServerProcess())
            {
                try
                {
                    ClientHarness.EnterLobby(server, "Comeback");
                    // Stop kills the process and waits for it to exit. Start then reuses the ports
                    // kept from the constructor, so the client's config still points at the
                    // restarted servers.
                    server.Stop();
                    ClientHarness.Until(() => !ClientNetMgr.singleton.IsConnected);
                    server.Start();
                    // The restarted servers refuse the old check: the client logs in again for a
                    // new one, and the lobby's calls are answered.
                    ClientHarness.WaitScreen<LoginUI>("LoginUI", 20);
                    // The account already has the Comeback player, so Enter skips its register
                    // branch.
                    ClientHarness.Enter("Comeback");
                    ClientHarness.WaitScreen<AnnouncementUI>("AnnouncementUI");
                }
                finally
                {
                    ClientHarness.Stop();
                }
            }
        }
    }
}
