/*
 * Talks to the icon storage service through blocking HttpWebRequest calls. A GET download reads
 * the whole body into a byte array, and a POST upload sends a byte array with a Content-MD5 header
 * and an HMAC-SHA1 signed Authorization header. The plain methods block the thread that calls
 * them, so the Async and Loop variants run them on the thread pool. Where a variant reports back,
 * it hands its callback to MainLogic.singleton.AddRun. Retry loops try again once a second until
 * they succeed or GameMain.singleton.isRun becomes false.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;

namespace Game
{
    public class Resource360Store
    {
        /// <summary>
        /// get_url is the base for reads: GetPathUrl and the helper's callers append an escaped
        /// relative path to it.
        /// </summary>
        public static string get_url { get { return GameConfig.singleton.config.IconStoreUrl; } }
        public static string put_url { get { return GameConfig.singleton.config.IconStoreUrl; } }
        /// <summary>
        /// 路径
        /// </summary>
        public static string GetPathUrl(string path)
        {
            // Uri.EscapeUriString leaves '/' alone, so a path such as "icon/icons/a_b.jpg" stays a
            // path under the base URL, and only characters such as spaces are percent-encoded.
            var url = get_url + Uri.EscapeUriString(path);
            return url;
        }
        /// <summary>
        /// 请求数据
        /// </summary>
        public static void RequestGet360ResponesPublic(string path, Action<HttpWebResponse> onResult, string _get_url)
        {
            {
                // The host comes from the _get_url argument, not from the get_url constant, so
                // each caller chooses the base; the query "?method=get" is appended after the
                // escaped path.
                string method = "GET";
                var path2 = Uri.EscapeUriString(path) + "?method=get";
                string contentType = "application/oct-stream";
                string u = _get_url + path2;
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(u);
                httpWebRequest.Method = method;
                httpWebRequest.ContentType = contentType;
                httpWebRequest.KeepAlive = true;
                httpWebRequest.Accept = @"*/*";
                httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
                try
                {
                    // onResult runs synchronously inside the using block, so the response and its
                    // stream are valid only during the callback, and anything needed must be read
                    // there. HttpWebRequest raises non-success statuses as WebException; those and
                    // all other failures are logged here, and onResult is then never called.
                    using (HttpWebResponse response = httpWebRequest.GetResponse() as HttpWebResponse)
                    {
                        if (onResult != null) onResult(response);
                        response.Close();
                    }
                }
                catch (Exception ex)
                {
                    MyLog.LogWarning("RequestGet360Respones path :{0},error:{1}", path, ex);
                }
            }
        }
        /// <summary>
        /// 请求byte
        /// </summary>
        public static void Request360ByteData(string path, Action<byte[]> onResult, string get_url = null)
        {
            RequestGet360ResponesPublic(path, (response) =>
            {
                // The as-cast in RequestGet360ResponesPublic can pass a null response, and that is
                // reported to onResult as null, the same signal that is used for a failure.
                if (response == null)
                {
                    if (onResult != null) onResult(null);
                    return;
                }
                try
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        // The buffer is sized from Content-Length, and the loop keeps reading
                        // because Stream.Read may return fewer bytes than asked: a 5000-byte body
                        // can arrive as 4096 bytes and then 904.
                        byte[] buffer = new byte[response.ContentLength];
                        var offset = 0;
                        while (offset < buffer.Length)
                        {
                            var read = stream.Read(buffer, offset, (buffer.Length - offset));
                            if (read <= 0) throw new EndOfStreamException();
                            offset += read;
                        }
                        var state = response.StatusCode;
                        MyLog.Log("Request360ByteData state:{0},headers:{1}", state, response.Headers);
                        // The callback runs on the thread that made the request, and a null buffer
                        // means failure.
                        if (onResult != null) onResult(buffer);
                    }
                }
                catch (Exception ex)
                {
                    MyLog.LogWarning("Request360ByteData path :{0},error:{1}", path, ex);
                    if (onResult != null) onResult(null);
                }
            },get_url);
        }
        /// <summary>
        /// 请求数据直到请求下来
        /// </summary>
        public static void Request360ByteDataByLoopAsync(string path, Action<byte[]> onResult, string get_url = null)
        {
            // Request360ByteData calls back synchronously, so hasFinish is already set when the
            // while condition is checked again, and the loop ends right after the first non-null
            // buffer. After a null buffer the callback sleeps one second before the next attempt.
            System.Threading.ThreadPool.QueueUserWorkItem((obj) =>
            {
                bool hasFinish = false;
                // When GameMain.singleton.isRun turns false the loop also stops, and in that case
                // onResult is never called.
                while (!hasFinish && GameMain.singleton.isRun)
                {
                    bool called = false;
                    Request360ByteData(path, (buff) =>
                    {
                        called = true;
                        if (buff != null)
                        {
                            hasFinish = true;
                            // onResult is not called on the pool thread; it is handed to
                            // MainLogic.singleton.AddRun, because callers build Unity objects such
                            // as Texture2D inside it.
                            MainLogic.singleton.AddRun(() =>
                            {
                                onResult(buff);
                            });
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(1000);
                        }
                    },get_url);
                    if (!called) System.Threading.Thread.Sleep(1000);
                }
            });
        }
        /// <summary>
        /// 上传数据，直到上传下来
        /// </summary>
        /// <param name="path"></param>
        /// <param name="buff"></param>
        public static void Put360ByteDateByLoop(string path, byte[] buff)
        {
            // Calls Put360ByteData on a pool thread once a second until it returns true or isRun
            // goes false. There is no callback, so the caller never learns the outcome.
            System.Threading.ThreadPool.QueueUserWorkItem((obj) =>
            {
                while (!Put360ByteData(path, buff) && GameMain.singleton.isRun)
                {
                    System.Threading.Thread.Sleep(1000);
                }
            });
        }
        public static bool Put360ByteData(string path, byte[] buff)
        {
            MyLog.Log("upload :{0},length:{1}", path, buff.Length);
            // The MD5 of the body goes both into the Content-MD5 header and into the string to
            // sign, so the signature covers the exact bytes that are sent.
            string content_md5 = StringUtil.GetMD5(buff);
            string method = "POST";
            var path2 = Uri.EscapeUriString(path) + "?method=insert";
            string contentType = "application/oct-stream";
            string contentSecret = @"YOUR_SECRET_KEY";
            string url = put_url + path2;
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            // The date that goes into the signature is the request's IfModifiedSince value,
            // formatted as RFC 1123 by the "R" specifier.
            string date = httpWebRequest.IfModifiedSince.ToString("R");
            // The string to sign is five fields joined by newlines: method, body MD5, content
            // type, date, and the escaped path with its query, for example
            // "POST\n<md5>\napplication/oct-stream\n<date>\nicon/icons/x.jpg?method=insert".
            string signStr = method + "\n" + content_md5 + "\n" + contentType + "\n" + date + "\n" + path2;
            httpWebRequest.Method = method;
            // The header value is the access key id, a colon, and then the Base64 of the HMAC-SHA1
            // of signStr keyed with contentSecret.
            httpWebRequest.Headers["Authorization"] = "360STORE_YOUR_ACCESS_KEY_ID:" + Convert.ToBase64String(StringUtil.GetHMAC_SHA1(contentSecret, signStr));
            httpWebRequest.ContentType = (contentType);
            httpWebRequest.Headers["Content-MD5"] = content_md5;
            httpWebRequest.KeepAlive = (true);
            httpWebRequest.Accept = (@"*/*");
            // ContentLength has to be set before GetRequestStream is called, and it must equal the
            // number of bytes written below.
            httpWebRequest.ContentLength = buff.Length;
            httpWebRequest.Credentials = (CredentialCache.DefaultCredentials);
            try
            {
                using (Stream stream = httpWebRequest.GetRequestStream())
                {
                    // The whole body is written before GetResponse sends the request. Only HTTP
                    // 200 counts as success; any other status returns false.
                    stream.Write(buff, 0, buff.Length);
                    using (HttpWebResponse response = httpWebRequest.GetResponse() as HttpWebResponse)
                    {
                        MyLog.Log("request:{0}", response.ResponseUri);
                        var state = response.StatusCode;
                        if (state == HttpStatusCode.OK)
                        {
                            MyLog.Log("Put360ByteData path:{0} , state:{1},headers:{2}", path, state, response.Headers);
                            return true;
                        }
                        else
                        {
                            MyLog.LogError("Put360ByteData path:{0} , state:{1},headers:{2}", path, state, response.Headers);
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Network errors and non-success statuses raised as WebException end here and
                // return false, which Put360ByteDateByLoop treats as a reason to retry.
                MyLog.LogWarning("RequestGet360Respones path :{0},error:{1}", path, ex);
                return false;
            }
        }
        public static void Put360ByteDataAsync(string path, byte[] buff, Action<bool> result)
        {
            System.Threading.ThreadPool.QueueUserWorkItem((obj) =>
            {
                // The upload runs on a pool thread, and result receives true only for HTTP 200,
                // delivered through AddRun.
                bool ret = Put360ByteData(path, buff);
                MainLogic.singleton.AddRun(() =>
                {
                    if (result != null) result(ret);
                });
            });
        }
    }
}
