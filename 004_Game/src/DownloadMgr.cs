/*
 * Downloads a newer resource set for LoginUI. Under the login answer's resUrl the set of a big
 * version sits at <resUrl><big version>/<version>/: AllFileList.xml (AssetBundleDatas) and each
 * bundle as <name>.unity3d under the folder of its own version. DownloadConfig fetches the list and
 * reports the bundles to download (not yet on this machine) and their size; StartDownloadBundles
 * fetches them on a pool thread into _ResourceMgr's bundle folders; WaitDownload reports progress
 * each frame and at the end writes the list beside them, makes the version the one in use
 * (PersonalInfo.mVersion; GameMain checks it against MinResourceVersion when it loads it) and
 * raises OnEnd. A failed request is tried again after 5 seconds; Update marks when bytes last came.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml.Serialization;

namespace Game
{
    public class DownloadMgr
    {
        public event Action OnEnd;
        public event Action<string, AssetBundleDatas, List<AssetBundleData>> OnDownloadConfigEnd;

        string mUrl;
        bool mStop;
        volatile bool mWorking;
        long mDownloadSize;
        long mLastSize = -1;

        public long TotolDownloadSize { get; private set; }
        public long downloadSize { get { return Interlocked.Read(ref mDownloadSize); } }
        public DateTime LastUpdateTime { get; set; }
        public bool hasTaskWorking { get { return mWorking; } }

        public void DownloadConfig(string resUrl, string bigVersionName, string version)
        {
            mUrl = resUrl + bigVersionName + "/";
            ThreadPool.QueueUserWorkItem((obj) =>
            {
                AssetBundleDatas list = null;
                Request(mUrl + version + "/" + AssetBundleDatas.cAllFileListName, (stream) =>
                {
                    list = new XmlSerializer(typeof(AssetBundleDatas)).Deserialize(stream) as AssetBundleDatas;
                });
                if (list == null)
                    return;
                var bundles = list.bundles.FindAll((b) => b.download && !File.Exists(_ResourceMgr.singleton.ProductBundlePathByAssetBundle(b)));
                long size = 0;
                bundles.ForEach((b) => size += b.size);
                TotolDownloadSize = size;
                if (OnDownloadConfigEnd != null)
                    OnDownloadConfigEnd(version, list, bundles);
            });
        }

        public void StartDownloadBundles(string version, AssetBundleDatas allFileData, List<AssetBundleData> allBundles)
        {
            mWorking = true;
            LastUpdateTime = TimeMgr.singleton.Now;
            ThreadPool.QueueUserWorkItem((obj) =>
            {
                foreach (var bundle in allBundles)
                {
                    string path = _ResourceMgr.singleton.ProductBundlePathByAssetBundle(bundle);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    Request(mUrl + bundle.ver + "/" + bundle.name + AssetBundleDatas.cBundleExtension, (stream) =>
                    {
                        long start = downloadSize;
                        try
                        {
                            using (FileStream fs = File.Create(path + ".tmp"))
                            {
                                byte[] buff = new byte[16384];
                                int count;
                                while (!mStop && (count = stream.Read(buff, 0, buff.Length)) > 0)
                                {
                                    fs.Write(buff, 0, count);
                                    Interlocked.Add(ref mDownloadSize, count);
                                }
                            }
                        }
                        catch
                        {
                            Interlocked.Exchange(ref mDownloadSize, start);
                            throw;
                        }
                        if (!mStop)
                            File.Move(path + ".tmp", path, true);
                    });
                }
                mWorking = false;
            });
        }

        public IEnumerator WaitDownload(string version, AssetBundleDatas allFileData, DelegateT onProgress)
        {
            while (mWorking)
            {
                onProgress();
                yield return null;
            }
            onProgress();
            if (mStop)
                yield break;
            string dir = _ResourceMgr.singleton.ProductBundlePathByVersion(version);
            Directory.CreateDirectory(dir);
            using (FileStream fs = File.Create(dir + AssetBundleDatas.cAllFileListName))
            {
                new XmlSerializer(typeof(AssetBundleDatas)).Serialize(fs, allFileData);
            }
            GameMain.singleton.personalData.mVersion = version;
            GameMain.singleton.SavePersonalFile();
            if (OnEnd != null)
                OnEnd();
        }

        public void Update()
        {
            long size = downloadSize;
            if (size != mLastSize)
            {
                mLastSize = size;
                LastUpdateTime = TimeMgr.singleton.Now;
            }
        }

        public void Stop()
        {
            mStop = true;
        }

        // Reads url's answer with read, again after 5 seconds while it fails, until stopped.
        void Request(string url, Action<Stream> read)
        {
            while (!mStop && GameMain.singleton.isRun)
            {
                try
                {
                    MyLog.Log("download {0}", url);
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                    using (WebResponse rsp = req.GetResponse())
                    using (Stream stream = rsp.GetResponseStream())
                    {
                        read(stream);
                    }
                    return;
                }
                catch (Exception e)
                {
                    MyLog.LogWarning("download {0} error:{1}", url, e.Message);
                    Thread.Sleep(5000);
                }
            }
        }
    }
}
