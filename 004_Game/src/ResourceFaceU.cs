/*
 * Finds and installs face-effect packs. A pack is a folder named after its face ID, found either
 * under StreamingAssets or under root_path in persistent data. If neither folder exists,
 * faceuPathWithFaceID queues a background download of "<faceID>.zip" into temp_path, unpacks it
 * into root_path with MangeZip, and then signals the caller through MainLogic.singleton.AddRun.
 * StartIcon loads a local image into a RawImage as an iterator that a coroutine drives.
 */
using UnityEngine;
using System.Collections;
using System.Net;
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;
namespace Game
{
    public class ResourceFaceU
    {
        public readonly static string root_path = Application.persistentDataPath + "/FaceU/";
        public readonly static string temp_path = Application.persistentDataPath + "/FaceU_Temp/";
        public static string downloadUrl { get { return GameConfig.singleton.config.FaceUUrl; } }
        public ResourceFaceU()
        {
        }
        /// <summary>
        /// When the file does not exist, this yields nothing, so the driving coroutine ends and the
        /// image is left as it was.
        /// </summary>
        public System.Collections.IEnumerable StartIcon(RawImage img,string path) 
        {
            if (File.Exists(root_path+path))
            {
                foreach (var item in LoadLocalImage(root_path + path,img))
                {
                    yield return item;
                }
            }
        }
        /// <summary>
        /// 下载
        /// </summary>
        public static void DownloadFaceU(string faceID)
        {
            Debug.Log("-----------------------  开始下载 ------------------");
            string filePath = root_path + faceID;
            // Face IDs that resolve outside root_path or temp_path, such as "../x" or an absolute
            // path, are rejected before any network or file work.
            if (string.IsNullOrEmpty(faceID) || !IsInsideFolder(root_path, filePath) || !IsInsideFolder(temp_path, temp_path + faceID + ".zip"))
            {
                MyLog.LogWarning("DownloadFaceU invalid faceID :{0}", faceID);
                return;
            }
            // An existing folder is taken as already installed, and its contents are not checked.
            if (Directory.Exists(filePath))
            {
                return;
            }
            string u = downloadUrl + faceID + ".zip";
            Debug.Log("start download faceU :" + u);
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(u);
            httpWebRequest.Method = "GET";
            httpWebRequest.ContentType = "application/oct-stream";
            httpWebRequest.KeepAlive = true;
            httpWebRequest.Accept = @"*/*";
            httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
            try
            {
                using (HttpWebResponse response = httpWebRequest.GetResponse() as HttpWebResponse)
                {
                    byte[] buff = new byte[16384];
                    // When Content-Length is known, exactly that many bytes are copied, in chunks of
                    // at most 16384: 40000 bytes are read as 16384, 16384 and 7232. Otherwise the
                    // stream is read to its end.
                    long length = response.ContentLength;
                    Stream stream = response.GetResponseStream();
                    var tempPath = temp_path + faceID + ".zip";
                    // The temp folder is created on demand before the archive is written.
                    if (!Directory.Exists(temp_path))
                    {
                        Directory.CreateDirectory(temp_path);
                    }
                    Debug.Log("faceU temp path:" + tempPath);
                    using (FileStream fs = File.Create(tempPath))
                    {
                        while (length != 0)
                        {
                            int readCount = stream.Read(buff, 0, length > 0 ? (int)Math.Min(length, buff.Length) : buff.Length);
                            if (readCount <= 0)
                            {
                                if (length > 0) throw new IOException("Connection closed before the whole archive arrived");
                                break;
                            }
                            fs.Write(buff, 0, readCount);
                            if (length > 0) length -= readCount;
                        }
                    }
                    MangeZip mgZip = new MangeZip();
                    // Unzipping starts only after the file stream is closed, so the archive is
                    // complete on disk.
                    mgZip.StartUnZip(tempPath, root_path, faceID);
                    response.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged. faceuPathWithFaceID still runs OnUnZip afterwards, so
                // the caller has to check again whether the folder exists.
                MyLog.LogWarning("DownloadFaceU path :{0},error:{1}", u, ex);
            }
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // Trailing separators are trimmed and exactly one is added back, so ".../FaceU" and
            // ".../FaceU/" compare the same, and a sibling such as ".../FaceU2" does not match the
            // prefix.
            string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            // The length check requires something after the folder itself, so an ID that resolves
            // to the folder itself is rejected.
            return full.Length > baseFull.Length && full.StartsWith(baseFull, StringComparison.Ordinal);
        }

        private IEnumerable LoadLocalImage(string url, RawImage img)
        {
            string filePath = "file:///" + url;
            Debug.Log("getting local image:" + filePath);
            WWW www = new WWW(filePath);
            yield return www;
            img.texture = www.texture;
        }

        public static string faceuPathWithFaceID(string faceID, Action OnUnZip)
        {
            string localPath = root_path + faceID;
            string localPath1 = UnityEngine.Application.streamingAssetsPath+"/"+faceID;
            // A copy bundled under StreamingAssets takes priority over a downloaded one.
            if (Directory.Exists(localPath1))
            {
                return localPath1;
            }
            if (Directory.Exists(localPath))
            {
                return localPath;
            }
            // Returns null at once. The download runs as a taskMgr task, and OnUnZip is posted
            // back after DownloadFaceU returns, whether it succeeded or not.
            GameMain.singleton.taskMgr.AddTask((tarsk) =>
            {
                DownloadFaceU(faceID);
                MainLogic.singleton.AddRun(() =>
                {
                    if (OnUnZip != null) OnUnZip();        
                });
            });
            return null;
        }

        /// <summary>
        /// Only the downloaded folder is checked, not StreamingAssets.
        /// </summary>
        public static bool faceuPathExists(string faceID) 
        {
            string localPath = root_path + faceID;
            return Directory.Exists(localPath);
        }
    }
}
