/*
 * The client's platform jobs against the servers' stand-in and the phone's Java side stand-in:
 * passport sign-in, the platform SDKs, notifications, the camera permission, chat, the custom
 * avatar, sounds, resource updates, face-filter packs and the battle's voice and video (with a
 * bot of BattleTests.cs in the room).
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Game.Platform;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests in the xUnit collection named "net" run one after another, never side by side. These
    /// tests all change shared static state such as Application.platform, GameMain.singleton,
    /// JavaSide.calls and Bot, so running them in parallel would mix their results.
    /// </summary>
    [Collection("net")]
    public class PlatformTests
    {
        /// <summary>
        /// Builds the client's XML config so that every address points at the local server's login
        /// port. For port 5000, LoginUrl and IconStoreUrl are the server root on that port,
        /// FaceUUrl is the root plus faceu/, and each passport address is the root plus
        /// passport/user/ plus its name, such as login. isPc is written as lowercase true or false;
        /// with false the client opens on SelectSdk, and with true it goes to LoginUI, as the tests
        /// wait for.
        /// </summary>
        internal static string Config(ServerProcess server, bool pc)
        {
            string url = "http://127.0.0.1:" + server.loginPort + "/", passport = url + "passport/user/";
            return string.Format("<Config><isPc>{0}</isPc><LoginUrl>{1}</LoginUrl><IconStoreUrl>{1}</IconStoreUrl><FaceUUrl>{1}faceu/</FaceUUrl>"
                + "<drabeViaConfig><loginUrl>{2}login</loginUrl><getCaptchaUrl>{2}getCaptcha</getCaptchaUrl><getMobiCodeUrl>{2}getCode</getMobiCodeUrl>"
                + "<fastLoginUrl>{2}fastLogin</fastLoginUrl><smsLogin>{2}active</smsLogin></drabeViaConfig></Config>", pc ? "true" : "false", url, passport);
        }

        // The open message box as "id text", closed with OK.
        static string Box()
        {
            var box = ClientHarness.WaitScreen<MessageBox>("MessageBox");
            // The id and a space come first so callers can match a message id with StartsWith; for
            // example "25 " cannot also match 250.
            string said = box.msgId + " " + ((Text)ClientHarness.Field(box, "mMsg")).text;
            // Closing with OK and then waiting until no MessageBox is left keeps the next Box call
            // from reading this same box again.
            box.OnOKClick();
            ClientHarness.Until(() => ClientHarness.Screen<MessageBox>("MessageBox") == null);
            return said;
        }

        // What the server printed last after text.
        static string Printed(ServerProcess server, string text)
        {
            // Waits until the server has printed a line containing text, then returns the part
            // after text from the newest such line. For the line "SMS code for +8613912345678:
            // 123456", Split gives an empty start and " 123456", and Trim returns 123456. The list
            // is scanned while holding its lock.
            ClientHarness.Until(() => server.Said(text));
            lock (server.output) return server.output.Last(l => l != null && l.Contains(text)).Split(text)[1].Trim();
        }

        /// <summary>
        /// Writes the text straight into the InputField held in the view's named field, which is
        /// found through ClientHarness.Field.
        /// </summary>
        internal static void Type(View view, string field, string text)
        {
            ((InputField)ClientHarness.Field(view, field)).text = text;
        }

        /// <summary>
        /// Starts a server with the given arguments for one job. Whether the job passes or throws,
        /// the finally block stops any bot and sets Application.platform back to WindowsPlayer
        /// before the server is disposed. Without this, a test that switched to Android or entered
        /// a bot would pass that on to the next test.
        /// </summary>
        static void Run(string args, Action<ServerProcess> job)
        {
            using (var server = new ServerProcess(args))
            {
                try
                {
                    job(server);
                }
                finally
                {
                    Bot.Stop();
                    Application.platform = RuntimePlatform.WindowsPlayer;
                }
            }
        }

        // On an Android phone the camera is allowed on the permission screen before the game is
        // entered; register gets the new player's registration screen.
        static void EnterLobby(ServerProcess server, string name, bool android = true, Action<RegisterUI> register = null)
        {
            // The platform is set before ClientHarness.Start, so the client picks its platform
            // behaviour while starting. The config here always says isPc true, which leads to
            // LoginUI.
            Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
            ClientHarness.Start(Config(server, true));
            var login = ClientHarness.WaitScreen<LoginUI>("LoginUI");
            // Enter game is clicked only after loginData has come back from the login server.
            ClientHarness.Until(() => GameMain.singleton.loginData != null);
            login.OnEnterGameClick();
            if (android)
            {
                // On Android the first enter-game click stops on PermissionUI with the camera
                // notice shown. The call that opens the settings is checked on the Java side, and
                // then the click is repeated to go on to registration.
                var permission = ClientHarness.WaitScreen<PermissionUI>("PermissionUI");
                Assert.True(((GameObject)ClientHarness.Field(permission, "cameDisObj")).activeSelf);
                permission.OnClickOpenSet();
                Assert.Contains("Activity.OpenPermissionSet()", JavaSide.calls);
                login.OnEnterGameClick();
            }
            var reg = ClientHarness.WaitScreen<RegisterUI>("RegisterUI");
            // The register callback runs on the fresh registration screen before the name is typed
            // and OK is clicked, so it can set more of the new player, such as the custom avatar.
            if (register != null)
                register(reg);
            Type(reg, "inputName", name);
            reg.OnOkClick();
            ClientHarness.WaitScreen<MainUI>("MainUI");
        }

        [Fact]
        public void PassportSignsInByPasswordAndAsksAPictureCodeAfterThreeWrongOnes()
        {
            // The server argument names the passport number and the password that the sign-in
            // below uses.
            Run("-passport +85298765432:secret", server =>
            {
                ClientHarness.Start(Config(server, false));
                ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk").OnClickDrabeViaLogin();
                var ui = ClientHarness.WaitScreen<HuJiaoPwdLoginUI>("HuJiaoPwdLogin");
                // An empty mobile field is answered with message 25, and a number without a
                // password with 26.
                ui.OnClickMobileLogin();
                Assert.StartsWith("25 ", Box());
                Type(ui, "txtMobile", "98765432");
                ui.OnClickMobileLogin();
                Assert.StartsWith("26 ", Box());

                // +852 is chosen from the area list so that it and 98765432 together make the
                // server's +85298765432.
                ui.OnClickSelectArea();
                var area = ClientHarness.WaitScreen<ChoseNunberUI>("chosenunber");
                area.GetComponentsInChildren<ChoseNunberItem>().Single(i => ((Text)ClientHarness.Field(i, "codeText")).text == "+852").OnClickBtn();
                ClientHarness.Until(() => ClientHarness.Screen<ChoseNunberUI>("chosenunber") == null);
                Assert.Equal("+852", ((Text)ClientHarness.Field(ui, "codeNum")).text);

                // The first wrong password is checked to end in wrong password and the second is
                // just closed. The third brings message 28 and shows codeObj, the picture code
                // field.
                Type(ui, "txtPassward", "wrong");
                ui.OnClickMobileLogin();
                Assert.EndsWith(" wrong password", Box());
                ui.OnClickMobileLogin();
                Box();
                ui.OnClickMobileLogin();
                Assert.StartsWith("28 ", Box());
                Assert.True(((GameObject)ClientHarness.Field(ui, "codeObj")).activeSelf);
                // The picture code is taken from what the server printed for this number.
                string captcha = Printed(server, "picture code for +85298765432:");
                // Once the picture code has been asked for, the right password alone is refused
                // with message 27; it passes only together with the printed code.
                Type(ui, "txtPassward", "secret");
                ui.OnClickMobileLogin();
                Assert.StartsWith("27 ", Box());
                Type(ui, "txtImageCode", captcha);
                ui.OnClickMobileLogin();
                // A passed sign-in goes back to LoginUI and leaves a non-empty check in loginData.
                ClientHarness.WaitScreen<LoginUI>("LoginUI");
                ClientHarness.Until(() => GameMain.singleton.loginData != null);
                Assert.False(string.IsNullOrEmpty(GameMain.singleton.loginData.check));
            });
        }

        [Fact]
        public void SmsSignInCountsDownItsResendAndTheTokenSignsInAgain()
        {
            Run("", server =>
            {
                ClientHarness.Start(Config(server, false));
                ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk").OnClickDrabeViaLogin();
                ClientHarness.WaitScreen<HuJiaoPwdLoginUI>("HuJiaoPwdLogin").OnClickSmsLogin();
                var ui = ClientHarness.WaitScreen<HuJiaoSmsLoginUI>("HuJiaoSmsLogin");
                // Asking for a code with no number gives message 25, and signing in with a number
                // but no code gives 30.
                ui.OnClickGetMobileCode();
                Assert.StartsWith("25 ", Box());
                Type(ui, "txtMobile", "13912345678");
                ui.OnClickSmsLogin();
                Assert.StartsWith("30 ", Box());
                // After a code is requested, the button is disabled, disableClickObj shows, and
                // remindTimeTxt must change within the limit of 3 given to Until, which shows the
                // countdown running.
                ui.OnClickGetMobileCode();
                Assert.False(ui.EnableClickSms);
                Assert.True(((GameObject)ClientHarness.Field(ui, "disableClickObj")).activeSelf);
                var remind = (Text)ClientHarness.Field(ui, "remindTimeTxt");
                string first = remind.text;
                ClientHarness.Until(() => remind.text != first, 3);
                Type(ui, "txtCode", "x");
                ui.OnClickSmsLogin();
                Assert.EndsWith(" wrong SMS code", Box());
                // The server prints the code under +8613912345678, so the number typed without an
                // area code is sent with +86 in front.
                Type(ui, "txtCode", Printed(server, "SMS code for +8613912345678:"));
                ui.OnClickSmsLogin();
                ClientHarness.Until(() => GameMain.singleton.loginData != null);
                Assert.False(string.IsNullOrEmpty(GameMain.singleton.loginData.check));

                // ReLogin replaces GameMain. Choosing passport login again then signs in without
                // showing the password screen, so the earlier sign-in is reused.
                GameMain before = GameMain.singleton;
                before.ReLogin();
                ClientHarness.Until(() => GameMain.singleton != null && GameMain.singleton != before);
                ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk").OnClickDrabeViaLogin();
                ClientHarness.Until(() => GameMain.singleton.loginData != null);
                Assert.Null(ClientHarness.Screen<HuJiaoPwdLoginUI>("HuJiaoPwdLogin"));
                Assert.False(string.IsNullOrEmpty(GameMain.singleton.loginData.check));

                // Sends Login_V2 this player's account with a made-up token, in the same JSON
                // shape with platformid 2. The answer carries no check, so a token the server did
                // not give out does not sign in.
                string forged = "{\"config\":[{\"key\":\"account\",\"v\":\"" + GameMain.singleton.loginData.account + "\"},{\"key\":\"token\",\"v\":\"forged\"}],\"platformid\":2}";
                string answer = new HttpClient().GetStringAsync("http://127.0.0.1:" + server.loginPort + "/api/Login_V2?arg=" + Uri.EscapeDataString(forged)).Result;
                Assert.Null(JsonUtility.FromJson<LoginData_V1>(answer).check);
            });
        }

        [Fact]
        public void AndroidSdkLoginGoesToTheJavaSideAndComesBackThroughSdkCallBack()
        {
            Run("", server =>
            {
                // Android is set before Start, so choosing Welnodor picks its Android class, which
                // asks the Java side to log in with SdkLogin(True).
                Application.platform = RuntimePlatform.Android;
                ClientHarness.Start(Config(server, false));
                ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk").OnClickWelnodorLogin();
                Assert.IsType<PlatWelnodorAndroid>(PlatformMgr.singleton.curSDK);
                Assert.Contains("Activity.SdkLogin(True)", JavaSide.calls);
                // Plays the Java side's answer: a LoginCallBack message to the GameMain object
                // with account=wel1|token=t1, whose account ends up in loginData.
                GameObject.Find("GameMain").SendMessage("LoginCallBack", "account=wel1|token=t1");
                ClientHarness.Until(() => GameMain.singleton.loginData != null);
                Assert.Equal("wel1", GameMain.singleton.loginData.account);

                GameMain before = GameMain.singleton;
                before.ReLogin();
                ClientHarness.Until(() => GameMain.singleton != null && GameMain.singleton != before);
                // After a relogin, WeChat also picks its Android class, and the newest Java call
                // is SdkLogin() with no argument; for "Activity.SdkLogin()", Split('.')[1] is
                // "SdkLogin()".
                ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk").OnClickWeChatLogin();
                ClientHarness.Until(() => PlatformMgr.singleton.curSDK != null);
                Assert.IsType<PlatWeChatAndroid>(PlatformMgr.singleton.curSDK);
                Assert.Equal("SdkLogin()", JavaSide.calls.Last().Split('.')[1]);
            });
        }

        [Fact]
        public void NotificationsStartWithTheGameOnThePlatformsSdk()
        {
            // This test needs no server or config. Because Run is not used, the client is stopped
            // and the platform reset by hand in finally.
            ClientHarness.Start(null);
            try
            {
                ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk");
                // The notifications SDK follows the platform that GameMain is made on: the PC one
                // at first, then the Android one after the platform is switched and ReLogin makes
                // a new GameMain.
                Assert.IsType<PCNotifiSDK>(NotifiSDKMgr.singleton.GetNotifiSDK);
                Application.platform = RuntimePlatform.Android;
                GameMain before = GameMain.singleton;
                before.ReLogin();
                ClientHarness.Until(() => GameMain.singleton != null && GameMain.singleton != before);
                Assert.IsType<AndroidNotifiSDK>(NotifiSDKMgr.singleton.GetNotifiSDK);
            }
            finally
            {
                ClientHarness.Stop();
                Application.platform = RuntimePlatform.WindowsPlayer;
            }
        }

        [Fact]
        public void ChatCallsReachTheJavaSideAndItsAnswersComeBack()
        {
            Run("", server =>
            {
                EnterLobby(server, "Chatter");
                // Entering the lobby connects chat on the Java side with the player's account and
                // token, in this exact form.
                Assert.Contains("UnityChatInterface.connect(" + Player.Me.baseInfo.account + ", " + Player.Me.baseInfo.token + ")", JavaSide.calls);
                GameObject main = GameObject.Find("GameMain");
                // An unread count sent as the string 2 shows in MainUI's message counter.
                main.SendMessage("onUnReadCount", "2");
                ClientHarness.Until(() => ((Text)ClientHarness.Field(ClientHarness.Screen<MainUI>("MainUI"), "txtMsgCount")).text == "2");

                // Inviting friend1 to room 12 with password pw sends one chat message. Its last
                // two arguments are the room id and the password, and its text holds 12.
                var invite = (InviteFriendUI)UIMgr.singleton.Open("InviteFriendUI", new RoomMessage { roomid = 12, password = "pw" });
                invite.OnInviteClick(new Game.Data.PlayerInfo { account = "friend1", guid = Guid.NewGuid() });
                Assert.Matches(@"^UnityChatInterface.sendMessage\(friend1, .*12.*, 12, pw\)$", JavaSide.calls.Last());
                string clicked = null;
                // A message click from the Java side passes its JSON to the handler added on the
                // player's chat, and the test reads room 12 back from it.
                Player.Me.chat.onMessageClick += msg => clicked = msg;
                main.SendMessage("onMessageClick", "{\"roomid\":12,\"password\":\"pw\"}");
                ClientHarness.Until(() => clicked != null);
                Assert.Equal(12, JsonUtility.FromJson<RoomMessage>(clicked).roomid);

                // An unread list naming uid stranger makes the client ask the Java side to remove
                // that conversation.
                main.SendMessage("onUnReadCountJson", "{\"list\":[{\"uid\":\"stranger\",\"count\":1}]}");
                ClientHarness.Until(() => JavaSide.calls.Contains("UnityChatInterface.removeConversation(stranger)"));
            });
        }

        [Fact]
        public void CustomAvatarIsTakenOnThePhoneUploadedAndFetchedBack()
        {
            Run("", server =>
            {
                // The avatar is set during registration: UploadIcon opens UploadImage,
                // UploadIconFile asks for a photo, and the empty ImageScreenShot message plays the
                // Java side's reply. The wait ends when that screen has closed and customIcon is
                // no longer empty.
                EnterLobby(server, "Pictured", true, register =>
                {
                    register.UploadIcon();
                    ClientHarness.WaitScreen<UploadImage>("UploadImage").UploadIconFile();
                    GameObject.Find("GameMain").SendMessage("ImageScreenShot", "");
                    ClientHarness.Until(() => ClientHarness.Screen<UploadImage>("UploadImage") == null && (string)ClientHarness.Field(register, "customIcon") != "");
                });
                string icon = Player.Me.baseInfo.customIcon;
                // The icon is stored under a .jpg name, and the bytes the icon store serves back
                // for it with method=get must equal the photo from ScreenShot.
                Assert.EndsWith(".jpg", icon);
                byte[] stored = new HttpClient().GetByteArrayAsync(Resource360StoreHelper.GetIconUrl(0, icon) + "?method=get").Result;
                Assert.Equal(ScreenShot.GetPhoto(), stored);
                // Reads the private static texures cache by reflection; the icon is cached under
                // root_path plus its name.
                var cache = (System.Collections.IDictionary)typeof(Resource360StoreHelper).GetField("texures", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
                Assert.True(cache.Contains(Resource360StoreHelper.root_path + icon));
                // Clearing the cache makes GetIconTexure fetch the icon again for a new RawImage,
                // and the wait checks both the texture and the refilled cache.
                cache.Clear();
                var img = new GameObject("head").AddComponent<RawImage>();
                Resource360StoreHelper.GetIconTexure(img, 1, icon);
                ClientHarness.Until(() => img.texture != null && cache.Contains(Resource360StoreHelper.root_path + icon));
            });
        }

        [Fact]
        public void SoundsPlayTheirTableClipsWhileTheSwitchIsOn()
        {
            ClientHarness.Start(null);
            try
            {
                ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk");
                // The login screen starts the background source playing bgm_login.
                AudioSource background = GameMain.singleton.backgroundAudioSource, ui = GameMain.singleton.uiAudioSource;
                ClientHarness.Until(() => background.isPlaying);
                Assert.Equal("bgm_login", background.clip.name);

                var go = new GameObject("button");
                var button = go.AddComponent<Button>();
                // Clicking a button that carries UIAudio with SoundID 82 plays the countdown clip
                // on the UI source.
                go.AddComponent<UIAudio>().SoundID = 82;
                button.onClick.Invoke();
                ClientHarness.Until(() => ui.isPlaying);
                Assert.Equal("countdown", ((AudioClip)ClientHarness.Field(AudioManager.singleton, "m_PlayClip")).name);

                // With the switch off, both sources stop, and neither a button click nor
                // PlaySound(101) starts them again within 0.3 seconds.
                GameMain.singleton.AudioToggle();
                Assert.False(background.isPlaying || ui.isPlaying);
                button.onClick.Invoke();
                BackgroundAudioManager.singleton.PlaySound(101);
                ClientHarness.Wait(0.3f);
                Assert.False(background.isPlaying || ui.isPlaying);
            }
            finally
            {
                ClientHarness.Stop();
            }
        }

        static string Folder(params string[] files)
        {
            string root = Path.Combine(Path.GetTempPath(), "served-" + Guid.NewGuid().ToString("N"));
            foreach (string file in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, file)));
                if (Path.HasExtension(file))
                    File.WriteAllText(Path.Combine(root, file), "Scenes/BattleScene.unity\n");
            }
            return root;
        }

        [Fact]
        public void NewerResourcesAreDownloadedAndUsedAfterARelogin()
        {
            Run("-resVersion 1.1.1.2 -updates " + Folder("alpha/1.1.1.1/", "alpha/1.1.1.2/battle.unity3d"), server =>
            {
                ClientHarness.Start(Config(server, true));
                ClientHarness.WaitScreen<LoginUI>("LoginUI");
                GameMain before = GameMain.singleton;
                // Message 4 shows on the login screen; once it is closed with OK, the download
                // runs and the client restarts with a new GameMain.
                Assert.StartsWith("4 ", Box());
                ClientHarness.Until(() => GameMain.singleton != null && GameMain.singleton != before);
                Assert.Equal("1.1.1.2", GameMain.singleton.personalData.mVersion);
                Assert.True(File.Exists(Application.persistentDataPath + "/bundles/alpha/1.1.1.2/battle.unity3d"));
                Assert.Equal("battle", _ResourceMgr.singleton.FindResourceItem("Scenes/BattleScene").bundle.data.name);
                ClientHarness.Until(() => GameMain.singleton.loginData != null);
                // With the update done, the next login answer carries an empty resUrl.
                Assert.Equal("", GameMain.singleton.loginData.downloadData.resUrl);
            });
        }

        [Fact]
        public void DownloadsBelowTheMinimumVersionOrOfAnotherBigVersionAreDropped()
        {
            ClientHarness.Start(null);
            try
            {
                string data = Application.persistentDataPath, dir = data + "/bundles/alpha/1.1.1.2/";
                Directory.CreateDirectory(dir);
                using (var file = File.Create(dir + AssetBundleDatas.cAllFileListName))
                    new System.Xml.Serialization.XmlSerializer(typeof(AssetBundleDatas)).Serialize(file, new AssetBundleDatas { curVersion = "1.1.1.2", allVersions = { "1.1.1.2" } });
                Action<string> personal = big => File.WriteAllText(data + "/PersonalData.txt",
                    "<PersonalInfo><BigVersionName>" + big + "</BigVersionName><mVersion>1.1.1.2</mVersion></PersonalInfo>");
                personal("alpha");
                ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk");
                Assert.Equal("", GameMain.singleton.personalData.mVersion);

                // Under beta, a relogin deletes the whole bundles folder and sets the big version
                // name back to alpha.
                personal("beta");
                GameMain.singleton.ReLogin();
                ClientHarness.Until(() => !Directory.Exists(data + "/bundles"));
                ClientHarness.WaitScreen<SelectSdkUI>("SelectSdk");
                Assert.Equal("alpha", GameMain.singleton.personalData.BigVersionName);
            }
            finally
            {
                ClientHarness.Stop();
            }
        }

        [Fact]
        public void FaceUPackIsDownloadedFromTheConfiguredAddressAndUnpacked()
        {
            // The server serves a face-filter folder holding only face_cat/face.json, which the
            // client reaches through the FaceUUrl in its config.
            Run("-faceu " + Folder("face_cat/face.json"), server =>
            {
                // EnterLobby with android false skips the camera permission screen. Creating a
                // room then reaches BattleMainUI, where the face-filter list opens.
                EnterLobby(server, "Faces", false);
                ClientHarness.Screen<MainUI>("MainUI").OnCreateGameClick();
                ClientHarness.WaitScreen<RoomSetUI>("RoomSetUI").OnConfirmClick();
                var ui = ClientHarness.WaitScreen<BattleMainUI>("BattleMainUI");
                ui.OnFaceuClick();
                var faces = ui.mengyan_ui.GetComponent<FaceUUI>();
                // The list holds two packs. Each one shows its download icon, is clicked, and is
                // waited on until its loading icon hides.
                ClientHarness.Until(() => faces.Content.childCount == 2);
                foreach (FaceUItem item in faces.Content.Cast<Transform>().Select(t => t.GetComponent<FaceUItem>()).ToList())
                {
                    Assert.True(item.downLoadIcon.activeSelf);
                    item.OnFaceUClick();
                    ClientHarness.Until(() => !item.loadingIcon.activeSelf);
                }
                // Only face_cat is served, so only it is unpacked under root_path, and face_rabbit
                // is not found.
                Assert.True(File.Exists(ResourceFaceU.root_path + "face_cat/face.json"));
                Assert.False(ResourceFaceU.faceuPathExists("face_rabbit"));
            });
        }

        [Fact]
        public void BattleVideoRoomIsMadeOnThePhoneItsSoundPulledAndPushToTalkOpensTheMic()
        {
            // The server arguments set the rooms, time scale and deal that this battle runs with.
            Run("-rooms 1;1;0;0;0;0 -timeScale 0.01 -deal 1,2", server =>
            {
                EnterLobby(server, "Speaker");
                ClientHarness.Screen<MainUI>("MainUI").OnCreateGameClick();
                ClientHarness.WaitScreen<RoomSetUI>("RoomSetUI").OnConfirmClick();
                var ui = ClientHarness.WaitScreen<BattleMainUI>("BattleMainUI");
                var video = UnityVideoInterface.getInstance();
                // Once the scene is in its video room, the room the video interface holds matches
                // the scene's, and the player's video_sn is the interface's sn.
                ClientHarness.Until(() => ui.scene.inVideoRoom);
                Assert.Equal(ui.scene.curVideoRoomID, video.room);
                Assert.Equal(video.sn, ui.mMyInfo.data.video_sn);

                // A wolf bot joins using the room id and password shown on the talk screen. The
                // video room and seat 1's video_sn that the bot receives must match the client's.
                var bot = Bot.Enter(server, "wolf");
                bot.game.player.PostSend("JoinRoom", int.Parse(ui.talk_ui.room_id.text), ui.talk_ui.password.text);
                Bot.Until(() => bot.game.Last("EnterBattleScene") != null);
                bot.Connect();
                Assert.Equal(video.room, ((Game.Battles.Datas.SceneAsyncData)bot.Last("EnterSceneStart")[0]).video_room_id);
                Assert.Equal(video.sn, ((Game.Battles.Datas.ScenePlayersData)bot.Last("EnterSceneEnd")[0]).PlayerDatas.Cast<Game.Battles.Datas.PlayerBattleAsyncData>().Single(p => p.pos == 1).video_sn);
                // The bot reports its own video as sn2 and gets ready, and the client then pulls
                // sn2.
                bot.player.Send("JoinVideoSuccessResult", "sn2");
                bot.player.Send("BattleReady", true);
                Bot.Until(() => video.pulled.Contains("sn2"));
                // Holding the talk button opens the microphone, and letting go closes it.
                ui.talk_ui.OnTalkPressDown();
                Bot.Until(() => video.micOpen);
                ui.talk_ui.OnTalkPressUp();
                Bot.Until(() => !video.micOpen);

                // After ready, the choose screen with ui_res id 9 is answered with its right
                // button, and the bot's PoliceApply then opens StartVedioUI.
                ui.talk_ui.OnReadyClick();
                Bot.Until(() => ui.choose_ui.gameObject.activeSelf && ui.choose_ui.ui_res != null && ui.choose_ui.ui_res.id == 9);
                ui.choose_ui.OnRBtnClick();
                bot.player.Send("PoliceApply");
                Bot.Until(() => ClientHarness.Screen<StartVedioUI>("StartVedioUI") != null);
                // Both the client and the seat-2 player are then switched on the Java side with
                // convertUser, passing their uid, their sn and True.
                foreach (var who in new[] { ui.mMyInfo.data, ui.mPlayerDic[2].data })
                    Bot.Until(() => JavaSide.calls.Contains(string.Format("UnityVideoInterface.convertUser({0}, {1}, True)", who.video_uid, who.video_sn)));
            });
        }
    }
}
