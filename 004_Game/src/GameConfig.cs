/*
 * Holds game settings as XML-serializable classes and loads them from Config.xml in
 * StreamingAssets. GameConfig.Init is a coroutine: it fetches the file with WWW, deserializes it
 * into Config, and then calls loadEnd whether or not parsing worked, so after a failure the
 * defaults built into Config stay in use. Save writes the current Config to a given path as UTF-8
 * XML.
 */
using UnityEngine;
using System.Collections;
using Game;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Game
{
    [Serializable]
    public class DrabeViaConfig 
    {
        public string token = "YOUR_APP_TOKEN";

        public string url = "http://passport.example/{0}";

        public string loginUrl = "user/login";

        public string getCaptchaUrl = "user/getCaptcha";

        public string getMobiCodeUrl = "user/getCode";

        public string fastLoginUrl = "user/fastLogin";

        public string smsLogin = "user/active";

        public string appname = "langrensha";
        public string app = "langrensha";

        public DrabeViaConfig() 
        {
            loginUrl = string.Format(url, loginUrl);
            getCaptchaUrl = string.Format(url,getCaptchaUrl);
            getMobiCodeUrl = string.Format(url, getMobiCodeUrl);
            fastLoginUrl = string.Format(url, fastLoginUrl);
            smsLogin = string.Format(url, smsLogin);
        }
    }
    [Serializable]
    public class Config 
    {
        public bool isPc = false;
        public string LoginUrl = "http://203.0.113.10:5000/";
        public string BigVersionName = "alpha";
        public string MinResourceVersion = "1.1.1.1";

        public string ExeVersion = string.Empty;

        /// <summary>
        /// Storage services: players' uploaded avatars, face-filter packs, anchors' pictures.
        /// </summary>
        public string IconStoreUrl = "http://icon.storage.example/";
        public string FaceUUrl = "http://assets.storage.example/lrs/alpha/lrs_upload/faceu/";
        public string AnchorIconUrl = "http://cdn.example/lrs/alpha/lrs_upload/anchor/";

        /// <summary>
        /// The nested settings are serialized as a child element of Config.
        /// </summary>
        public DrabeViaConfig drabeViaConfig = new DrabeViaConfig();
    }
    public class GameConfig : Singleton<GameConfig>
    {
        public static string fileName = "Config.xml";
        /// <summary>
        /// Starts with the defaults, so config is usable before Init finishes and if it fails.
        /// </summary>
        private Config mConfig = new Config();
        public Config config { get { return mConfig; } }
        public string path
        {
            get
            {
                return UnityEngine.Application.streamingAssetsPath + "/" + fileName;
            }
        }

        public delegate void OnLoadEnd();

        public IEnumerator Init(OnLoadEnd loadEnd)
        {
            TryCreate();
            string _path = string.Empty;
            _path = path;
            // The file is read through WWW because on Android StreamingAssets sits inside the APK,
            // where WWW can read it and File cannot.
            WWW www = new WWW(_path);         //加载xml;
            Debug.Log("load Config :" + _path);
            yield return www;                 //等待加载完成;
            //解析Xml文件;
            try
            {
                XmlSerializer mySerializer = new XmlSerializer(typeof(Config));
                XmlReaderSettings settings = new XmlReaderSettings();
                // With a null XmlResolver, the reader does not fetch external entities or DTDs
                // referenced by the file.
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(new MemoryStream(www.bytes), settings))
                {
                    mConfig = mySerializer.Deserialize(reader) as Config;
                }
                MyLog.Log("path{0}:{1}", _path, mySerializer);
            }
            catch (Exception ex)
            {
                MyLog.Log("streamingAssetsPath:{0}", UnityEngine.Application.streamingAssetsPath);
                MyLog.Log("config:{0}", www.text);
                MyLog.Log("config:bytes legtn {0},[{1}]", www.bytes.Length, www.bytes);
                MyLog.LogError("read:{0} error! msg:{1}", _path, ex);
            }
            finally
            {
                www.Dispose();
            }

            // loadEnd is called after both success and failure.
            if (loadEnd != null) loadEnd();
        }

        private void TryCreate()
        {
        }
        public void Save(string path) 
        {
            try
            {
                // Passing false for append makes the writer replace any existing file.
                using (StreamWriter sw = new StreamWriter(path, false, System.Text.Encoding.UTF8))
                {
                    XmlSerializer mySerializer = new XmlSerializer(typeof(Config));
                    mySerializer.Serialize(sw, mConfig);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, and the caller is not told that saving failed.
                MyLog.Log("save file error! path [{0}]:msg{1}",path, ex);
            }
        }
    }
}
