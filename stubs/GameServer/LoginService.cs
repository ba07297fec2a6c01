/*
 * Stands in for the game's servers: the login service, an HttpListener. GET
 * /api/Login_V2?arg=<GameToLoginDataV2 as JSON> logs the account in (World.Login) and answers a
 * LoginData_V1 as JSON, which leads the client to the game server. The client escapes arg with
 * Uri.EscapeUriString, so it is read from the raw address, all that follows "arg=". Any other
 * address is a plain file store: a POST or PUT keeps its body there, a GET answers what was kept
 * (nothing: an empty answer), as the client's picture uploads and downloads need. Requests are
 * answered in Update, on the servers' thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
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

        public LoginService(World _world)
        {
            world = _world;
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
                    body = JsonSerializer.SerializeToUtf8Bytes(world.Login(JsonSerializer.Deserialize<GameToLoginDataV2>(arg, sJson)), sJson);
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
                response.StatusCode = 400;
            }
            body = body ?? new byte[0];
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        public void Stop()
        {
            listener.Close();
        }
    }
}
