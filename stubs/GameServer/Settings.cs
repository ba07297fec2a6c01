/*
 * Stands in for the game's servers: their settings in one place. Any field can be given on the
 * command line as "-name value" (a list as "a,b"), e.g. "-gamePort 6001 -exeVersion 1.2 -timeScale 0.1".
 */
using System;
using System.Globalization;
using System.IO;
using Game;

namespace GameServer
{
    public class Settings
    {
        // The address the servers listen on, which the login answer leads the client to.
        public string ip = "127.0.0.1";
        public int loginPort = 5000, gamePort = 5001, battlePort = 5002;

        // A client whose exeVersion (resVersion) is lower than these gets exeUrl (resUrl) in its
        // login answer: an update it must take. Empty: no update.
        public string exeVersion = "", exeUrl = "", resVersion = "", resUrl = "";

        // The folders the login service serves from: resource updates under res/ (the resUrl
        // given when none is set)
        // (<big version>/<version>/<bundle>.unity3d files, each line of a bundle naming an asset it
        // holds) and face-filter packs under faceu/ (a folder of files for each face ID).
        public string updates = "", faceu = "";

        // The passport's accounts with a password, as "mobile:password" (mobile with its area code).
        public string[] passport = { "+8613800138000:123456" };

        // The client's Resources folder: the servers read the same tables from it.
        public string resources = FindResources(Directory.GetCurrentDirectory()) ?? FindResources(AppContext.BaseDirectory);
        public string valueTable = "Table/value", giftPackTable = "Table/giftpack", packsTable = "Table/packs", platformTable = "Table/platform";

        // Server data: the rooms (for each, the count of each role, PlayerType 1 to 6) and the
        // level each room's area needs and is the player's area from (AreaUI), the
        // announcements ("title|content" entries), the accounts whose players are anchors and the
        // anchors' activity with its dates.
        public string[] rooms = { "3;3;1;1;1;0", "4;4;1;1;1;1" }, areaLevels = { "1", "3" };
        public string[] notices = { "Welcome|The village is open: pick an area, find a room and play." };
        public string[] anchors = { };
        // Every battle stage's time from the tables is multiplied by this (small for tests); the
        // roles dealt to seats 1, 2, … (PlayerType; tests), else shuffled.
        public float timeScale = 1;
        public string[] deal = { };
        public string activity = "";
        public DateTime activityStart, activityEnd;

        public Settings()
        {
        }

        public Settings(string[] args)
        {
            var given = new ParseParamsHelper("-", args);
            foreach (var field in GetType().GetFields())
            {
                string text = given.ToString(field.Name, null);
                if (text != null)
                    field.SetValue(this, field.FieldType == typeof(string[]) ? text.Split(',')
                        : Convert.ChangeType(text, field.FieldType, CultureInfo.InvariantCulture));
            }
            if (resUrl == "" && updates != "")
                resUrl = string.Format("http://{0}:{1}/res/", ip, loginPort);
        }

        static string FindResources(string dir)
        {
            for (; dir != null; dir = Path.GetDirectoryName(dir))
                if (Directory.Exists(Path.Combine(dir, "004_Game")))
                    return Path.Combine(dir, "004_Game", "Resources");
            return null;
        }
    }
}
