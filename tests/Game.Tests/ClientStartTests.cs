/*
 * The client's start as the host runs it: config and tables, the first screen, a relogin, the
 * message box and tips, and the audio switch.
 */
using System.Collections.Generic;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Starts the client with no server and a Config.xml that does not parse, then checks what it
    /// builds without a network. The checks cover the defaults and tables, the SelectSdk screen, a
    /// ReLogin that replaces GameMain, message boxes and tips, and the audio switch kept across a
    /// restart. Being in the "net" collection keeps these tests from running at the same time as
    /// the login tests, which use the same singletons.
    /// </summary>
    [Collection("net")]
    public class ClientStartTests
    {
        [Fact]
        public void StartLoadsTablesAndShowsSelectSdkEvenWithAConfigThatDoesNotParse()
        {
            ClientHarness.Start(null);
            try
            {
                ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk");
                // A Config.xml that fails to parse leaves the defaults of a new Config in place.
                Assert.Equal(new Config().LoginUrl, GameConfig.singleton.config.LoginUrl);
                Assert.Equal(30, TableMgr.singleton.values.game_client_alive_timeout);
                Assert.NotNull(TableMgr.singleton.ui["MainUI"]);

                GameMain first = GameMain.singleton;
                first.ReLogin();
                // ReLogin builds a new GameMain over frames. Waiting for a singleton other than
                // first avoids reading the old one before it is replaced.
                ClientHarness.Until(() => GameMain.singleton != null && GameMain.singleton != first);
                ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk");
                // A destroyed UnityEngine.Object converts to false, so this checks that the old
                // GameMain was destroyed.
                Assert.False(first);

                // Started again under another big version, it goes back to the login scene at once.
                ClientHarness.Stop();
                var exceptions = new List<string>();
                // Passing again reuses the previous data folder, so this client starts on what the
                // first one saved.
                ClientHarness.Start("<Config><BigVersionName>beta</BigVersionName></Config>", true);
                // The handler is added after Start because Start clears
                // logMessageReceivedThreaded. Frames run only from the next line, so no exception
                // of the new start is missed.
                Application.logMessageReceivedThreaded += (text, stack, type) => { if (type == LogType.Exception) exceptions.Add(text); };
                ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk");
                Assert.Equal("beta", GameMain.singleton.personalData.BigVersionName);
                Assert.Empty(exceptions);
            }
            finally
            {
                ClientHarness.Stop();
            }
        }

        [Fact]
        public void MessageBoxShowsItsRowAndAnswersTheRequestAndTipsGoAfterTheirTime()
        {
            ClientHarness.Start(null);
            try
            {
                ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk");
                var answers = new System.Collections.Generic.List<MessgeBoxRequest.eEvent>();
                MessgeBoxRequest request = MessageBoxMgr.singleton.ShowSimpleMsgbox(6, true);
                request.MessageBoxEvent += e => answers.Add(e);
                var box = ClientHarness.WaitScreen<MessageBox>("MessageBox");
                Assert.Equal("房间号必须是数字", ((Text)ClientHarness.Field(box, "mMsg")).text);
                box.OnCancelClick();
                // Waiting for the first box to close keeps the next WaitScreen from returning the
                // box that was already answered.
                ClientHarness.Until(() => ClientHarness.Screen<MessageBox>("MessageBox") == null);
                MessageBoxMgr.singleton.ShowSimpleMsgbox(24).MessageBoxEvent += e => answers.Add(e);
                ClientHarness.WaitScreen<MessageBox>("MessageBox").OnOKClick();
                ClientHarness.Until(() => answers.Count == 2);
                Assert.Equal(new[] { MessgeBoxRequest.eEvent.eEventCancel, MessgeBoxRequest.eEvent.eEventOK }, answers);

                TipMgr.singleton.ShowItem("hello");
                var tips = ClientHarness.WaitScreen<TipUI>("TipUI");
                Assert.Equal("hello", tips.rootTrans.GetComponentInChildren<TipItem>().text.text);
                // The tip screen closes on its own within five seconds of frames.
                ClientHarness.Until(() => ClientHarness.Screen<TipUI>("TipUI") == null, 5);
            }
            finally
            {
                ClientHarness.Stop();
            }
        }

        [Fact]
        public void AudioSwitchIsKeptAcrossARestart()
        {
            ClientHarness.Start(null);
            try
            {
                ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk");
                Assert.True(GameMain.singleton.audioOpen && GameMain.singleton.soundOpen);
                GameMain.singleton.AudioToggle();
                Assert.False(GameMain.singleton.audioOpen || GameMain.singleton.soundOpen);

                GameMain first = GameMain.singleton;
                first.ReLogin();
                ClientHarness.Until(() => GameMain.singleton != null && GameMain.singleton != first);
                ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk");
                // The switch is still off in the new GameMain, so its setting outlives the
                // GameMain instance.
                Assert.False(GameMain.singleton.audioOpen || GameMain.singleton.soundOpen);
            }
            finally
            {
                ClientHarness.Stop();
            }
        }
    }
}
