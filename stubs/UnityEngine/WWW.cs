/*
 * Stands in for Unity's WWW: reads a file path (plain or file://) at once and an http(s) URL for
 * real in the background; isDone tells when it ended; after a failure bytes is empty. Dispose has
 * nothing native to free.
 * Textures come back as blank placeholders and there are no asset bundles.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient sHttp = new HttpClient();
        volatile bool mDone;

        public WWW(string url)
        {
            if (url.StartsWith("http://") || url.StartsWith("https://"))
                Task.Run(() => Read(() => sHttp.GetByteArrayAsync(url).Result));
            else
                Read(() => File.ReadAllBytes(url.StartsWith("file:") ? new Uri(url).LocalPath : url));
        }

        void Read(Func<byte[]> read)
        {
            try
            {
                bytes = read();
            }
            catch (Exception)
            {
            }
            mDone = true;
        }

        public bool isDone { get { return mDone; } }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text { get { return new StreamReader(new MemoryStream(bytes)).ReadToEnd(); } }
        public Texture2D texture { get { return new Texture2D(2, 2); } }
        public AssetBundle assetBundle { get { return null; } }

        public void Dispose()
        {
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }
    }
}
