/*
 * Stands in for the game's servers: the login service, an HttpListener. GET
 * /api/Login_V2?arg=<GameToLoginDataV2 as JSON> logs the account in (World.Login) and answers a
 * LoginData_V1 as JSON, which leads the client to the game server; a player of a DrabeVia platform
 * gets a check only with the passport's uid and token. arg is read from the raw address, all that
 * follows "arg=", and unescaped (the client escapes it with Uri.EscapeDataString). The passport
 * answers under passport/user/ (Passport.cs). res/ serves the resource updates of
 * Settings.updates: each version's bundles, and its AllFileList.xml made from them (the versions up
 * to it, and the newest copy of each bundle among them). faceu/<face ID>.zip is the pack folder of
 * Settings.faceu zipped. Any other address is a plain file store: a POST or PUT keeps its body
 * there, a GET answers what was kept (nothing: an empty answer), as the client's picture uploads
 * and downloads (icon storage) need. Requests are answered in Update, on the servers' thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;
using Game;

namespace GameServer
{
    public class LoginService
    {
        static readonly JsonSerializerOptions sJson = new JsonSerializerOptions { IncludeFields = true };
        HttpListener listener = new HttpListener();
        Task<HttpListenerContext> next;
        World world;
        Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        Passport passport;

        public LoginService(World _world)
        {
            world = _world;
            passport = new Passport(world.settings);
            string prefix = string.Format("http://{0}:{1}/", world.settings.ip, world.settings.loginPort);
            listener.Prefixes.Add(prefix);
            listener.Start();
            next = listener.GetContextAsync();
            MyLog.Log("login service on {0}", prefix);
        }

        public void Update()
        {
            while (next.IsCompletedSuccessfully)
            {
                var context = next.Result;
                next = listener.GetContextAsync();
                Answer(context.Request, context.Response);
            }
        }

        void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            byte[] body = null;
            try
            {
                string path = request.Url.AbsolutePath, raw = request.RawUrl;
                if (path == "/api/Login_V2")
                {
                    string arg = Uri.UnescapeDataString(raw.Substring(raw.IndexOf("arg=") + 4));
                    body = JsonSerializer.SerializeToUtf8Bytes(Login(JsonSerializer.Deserialize<GameToLoginDataV2>(arg, sJson)), sJson);
                }
                else if (path == "/passport/user/getCaptcha")
                    body = Encoding.UTF8.GetBytes(passport.Captcha(request.QueryString["mobile"]));
                else if (path.StartsWith("/passport/user/"))
                    body = JsonSerializer.SerializeToUtf8Bytes(passport.Answer(path.Substring(15), HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd())));
                else if (path.StartsWith("/res/"))
                    body = path.EndsWith("/" + AllFileList) ? FileList(Path.GetDirectoryName(Local(world.settings.updates, path.Substring(5)))) : File.ReadAllBytes(Local(world.settings.updates, path.Substring(5)));
                else if (path.StartsWith("/faceu/") && path.EndsWith(".zip"))
                {
                    var zip = new MemoryStream();
                    ZipFile.CreateFromDirectory(Local(world.settings.faceu, path.Substring(7, path.Length - 11)), zip);
                    body = zip.ToArray();
                }
                else if (request.HttpMethod == "GET")
                    files.TryGetValue(path, out body);
                else
                {
                    var stream = new MemoryStream();
                    request.InputStream.CopyTo(stream);
                    files[path] = stream.ToArray();
                }
            }
            catch (Exception e)
            {
                MyLog.LogError("{0} {1}: {2}", request.HttpMethod, request.RawUrl, e.Message);
                response.StatusCode = e is IOException ? 404 : 400;
            }
            body = body ?? new byte[0];
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        LoginData_V1 Login(GameToLoginDataV2 arg)
        {
            Func<string, string> param = key => (arg.config ?? new List<KVInfo>()).Where(kv => kv.key == key).Select(kv => kv.v).FirstOrDefault();
            Platform_TableItem platform = world.platforms.GetItemByID(arg.platformid);
            if (platform != null && platform.plat_type == (int)PlatformType.DrabeVia && !passport.Check(param("account"), param("token")))
                return new LoginData_V1 { account = param("account"), downloadData = new DownLoadData() };
            return world.Login(arg);
        }

        // The file under folder at the relative path; none outside it.
        static string Local(string folder, string relative)
        {
            string root = Path.GetFullPath(folder == "" ? "/" : folder), file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(relative)));
            if (folder == "" || !file.StartsWith(root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar))
                throw new FileNotFoundException(relative);
            return file;
        }

        const string AllFileList = "AllFileList.xml";

        // The AssetBundleDatas (as the client's XmlSerializer reads it) of the version in dir.
        static byte[] FileList(string dir)
        {
            if (!Directory.Exists(dir))
                throw new DirectoryNotFoundException(dir);
            Func<string, Version> version = d => Version.Parse(Path.GetFileName(d));
            var versions = Directory.GetDirectories(Path.GetDirectoryName(dir)).Where(d => version(d) <= version(dir)).OrderBy(version).ToList();
            var bundles = new Dictionary<string, string>();
            foreach (string d in versions)
                foreach (string file in Directory.GetFiles(d, "*.unity3d"))
                    bundles[Path.GetFileNameWithoutExtension(file)] = file;
            var list = new XElement("AssetBundleDatas", new XElement("curVersion", Path.GetFileName(dir)),
                new XElement("allVersions", versions.Select(d => new XElement("string", Path.GetFileName(d)))),
                new XElement("bundles", bundles.Values.Select((file, i) => new XElement("AssetBundleData",
                    new XElement("id", i + 1), new XElement("crc", 0), new XElement("ver", Path.GetFileName(Path.GetDirectoryName(file))),
                    new XElement("name", Path.GetFileNameWithoutExtension(file)), new XElement("depends"),
                    new XElement("Assets", File.ReadAllLines(file).Where(l => l.Trim() != "").Select(l => new XElement("string", l.Trim()))),
                    new XElement("download", "true"), new XElement("size", new FileInfo(file).Length)))));
            return Encoding.UTF8.GetBytes(list.ToString());
        }

        public void Stop()
        {
            listener.Close();
        }
    }
}
