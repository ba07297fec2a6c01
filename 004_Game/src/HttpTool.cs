/*
 * Static HTTP helpers that read a response body and parse it as JSON into T with JsonUtility. The
 * GET helper runs on a thread-pool thread, retries until it succeeds, and hands the result to a
 * callback. The POST and cookie GET helpers block the caller and return default(T) when a request
 * fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net;
using System.IO;
using UnityEngine;

namespace Game
{
	public class HttpTool
	{
		/// <summary>
		/// Get请求
		/// </summary>
		/// <param name="url"></param>
		/// <param name="callBack"></param>
		public static void RequestGetHttp<T>(string url, Action<T> callBack)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback((object obj) =>
			{
				string retStr = string.Empty;
				while (GameMain.singleton.isRun)
				{
					try
					{
						MyLog.Log.Invoke("start WebRequest url={0}", url);
						HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
						req.Method = "GET";
						req.Accept = "*/*";
						req.KeepAlive = true;
						T version;
						using (HttpWebResponse rsp = (HttpWebResponse)req.GetResponse())
						{
							Stream myResponseStream = rsp.GetResponseStream();
							StreamReader myStreamReader = new StreamReader(myResponseStream);
							retStr = myStreamReader.ReadToEnd();
							// A parse exception lands in the same catch, so it is retried like a
							// network error.
							version = JsonUtility.FromJson<T>(retStr);
							rsp.Close();
						}
						MainLogic.singleton.AddRun(() =>
						{
							callBack(version);
						});
						break;
					}
					catch (System.Exception e)
					{
						Debug.LogWarningFormat(" connect url:[{0}] result:[{1}].error!msg:{2}", url, retStr, e);
						Thread.Sleep(5 * 1000);
					}
				}

			}));
		}


		/// <summary>
		/// 发起POST请求
		/// </summary>
		/// <param name="url">请求的地址</param>
		/// <param name="postparm">请求的参数集合</param>
		/// <returns></returns>
		public static T RequestPostHttp<T>(string url, Dictionary<string, string> postparm)
		{
			MyLog.Log.Invoke("RequestPostHttp url={0}", url);
			url = Uri.EscapeUriString(url);
			//创建请求
			var request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "POST";//使用POST方式发起请求
			request.Accept = "*/*";
			request.KeepAlive = true;
			request.ContentType = "application/x-www-form-urlencoded";//设置MIME类型
			request.Credentials = CredentialCache.DefaultCredentials;

			//构造请求数据
			StringBuilder builder = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in postparm)
			{
				builder.Append(kv.Key);
				builder.Append("=");
				builder.Append(WWW.EscapeURL(kv.Value));
				builder.Append("&");
			}
			//删除最后一个"&"符号
			string data = builder.ToString();
			// Removes the separator left after the last pair; values cannot end in "&" here
			// because escaping encodes it.
			if (data.EndsWith("&"))
			{
				data = data.TrimEnd('&');
			}
			MyLog.Log.Invoke("RequestPostHttp param aram={0}", data);

			// ContentLength must be the byte count of the encoded body, which can differ from the
			// string length.
			byte[] postData = System.Text.Encoding.Default.GetBytes(data);
			//设置Reques对象的内容长度
			request.ContentLength = postData.Length;

			// Only sending, reading and parsing are inside the try. A failure there logs and
			// returns default(T), which is null for reference types.
			try
			{
				//访问数据提的方式是往请求的Stream中写数据
				using (Stream reqstream = request.GetRequestStream())
				{
					reqstream.Write(postData, 0, postData.Length);//往请求数据流中写POST数据
				}

				using (WebResponse response = request.GetResponse())
				{
					using (Stream stream = response.GetResponseStream())
					{
						using (StreamReader reader = new StreamReader(stream))
						{
							string back = reader.ReadToEnd();
							return JsonUtility.FromJson<T>(back);
						}
					}
				}
			}
			catch (Exception ex)
			{
				MyLog.LogError.Invoke("RequestPostHttp url={0},param={1},error={2}", url, data, ex.Message);
				return default(T);
			}
		}

		/// <summary>
		/// httpsGet请求
		/// </summary>
		/// <param name="url"></param>
		/// <param name="uri"></param>
		/// <param name="postparm"></param>
		/// <returns></returns>
		public static T RequestGetByCookie<T>(string url, Uri uri, Dictionary<string, string> postparm)
		{
			MyLog.Log.Invoke("RequestGetByCookie url={0}", url);
			url = Uri.EscapeUriString(url);
			//创建请求
			var request = (HttpWebRequest)WebRequest.Create(url);
			request.Method = "GET";
			request.Accept = "*/*";
			request.KeepAlive = true;
			//构造请求数据
			request.CookieContainer = new CookieContainer();
			// Sends each entry as a cookie scoped to uri.Host instead of as a query string. url is
			// the target and uri only supplies the cookie domain. Only cookie names are logged.
			foreach (KeyValuePair<string, string> kv in postparm)
			{
				request.CookieContainer.Add(new Cookie { Name = kv.Key, Value = kv.Value, Domain = uri.Host });
				MyLog.Log.Invoke("RequestGetByCookie cookie key={0}", kv.Key);
			}

			try
			{
				using (WebResponse response = request.GetResponse())
				{
					using (Stream stream = response.GetResponseStream())
					{
						using (StreamReader reader = new StreamReader(stream))
						{
							string back = reader.ReadToEnd();
							return JsonUtility.FromJson<T>(back);
						}
					}
				}
			}
			catch (Exception ex)
			{
				MyLog.LogError.Invoke("RequestPostHttp url={0},error={1}", url, ex.Message);
				return default(T);
			}
		}


	}
}
