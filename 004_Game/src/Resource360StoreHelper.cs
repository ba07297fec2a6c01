/*
 * Uploads and downloads avatar pictures stored under root_path in the icon store and shows them on
 * RawImage components. Downloads go through a process-wide Texture2D cache keyed by the full
 * storage path, so each picture is decoded at most once, and uploads put their freshly decoded
 * texture into the same cache. When a player has no uploaded picture, the avatar comes from the
 * built-in head-icon table through TableMgr and ResourceMgr.
 */
using UnityEngine;
using Game;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Game
{
    public class Resource360StoreHelper
    {
        /// <summary>
        /// root_path is prepended to the file name both when uploading and when looking a picture
        /// up, so stored picture paths are only the file name.
        /// </summary>
        public readonly static string root_path = "icon/icons/";
        public const int texWidth = 128,texHeight = 128;
        /// <summary>
        /// 快速生成路径
        /// </summary>
        public static string makePath(Guid guid)
        {
            // Dashes become underscores, so the result is the GUID's 32 hex digits joined by four
            // underscores, plus ".jpg".
            return guid.ToString().Replace('-', '_') + ".jpg";
        }
        /// <summary>
        /// 将图片更新到服务器上
        /// </summary>
        /// <param name="callback">更新结束之后的回调，返回更新是否成功</param>
        public static void SetDate(RawImage img, byte[] data, Action<bool,string> callback)
        {
            // A new GUID on every call means each upload gets a fresh name and never overwrites an
            // earlier picture. The callback receives only this file name without root_path, which
            // is the form GetIconTexure and GetIconUrl expect.
            var path = makePath(Guid.NewGuid());
            _PutTexture(root_path + path, data, (tex) =>
            {

                MyLog.Log("ImageScreenShot upload path:{0},tex:{1}", path, tex);
                // `tex && img` uses Unity's object-to-bool conversion, so a RawImage destroyed
                // while the upload was running is skipped.
                if (tex && img)
                {
                    img.texture = tex;
                }
                // Success is judged by the texture, so both a failed upload and a decode exception
                // report false.
                if (callback != null) callback(tex != null,path);
            });
        }
        /// <summary>
        /// 获取网络数据
        /// </summary>
        public static void GetTextureNet(RawImage img, string path, string root_path, int texWidth, int _texHeight)
        {
            // path is passed through unchanged, and the root_path argument is used as the base
            // URL, not as a prefix.
            _GetTexture(path, (tex) =>
            {
                if (tex != null && img)
                {
                    img.texture = tex;
                }
            },root_path,texWidth,_texHeight);
        }

        public static void GetIconTexure(RawImage img,int res_id,string path) 
        {
            // An empty path means the player has no uploaded picture, and res_id then selects a
            // built-in icon from the table.
            if (string.IsNullOrEmpty(path))
            {
                var info = TableMgr.singleton._headIcon[res_id];
                if (info == null)
                {
                    MyLog.Log("GetTexure path:{0} not find use icon :{1}", path, res_id);       
                    return;
                }
                ResourceMgr.singleton.LoadImage(img,info.path);
                return;
            }
            _GetTexture(root_path + path, (tex) =>
            {
                if (tex != null)
                {
                    if (img) img.texture = tex;
                }
                else 
                {
                    var info = TableMgr.singleton._headIcon[res_id];
                    if (info == null)
                    {
                        return;
                    }
                    ResourceMgr.singleton.LoadImage(img, info.path);
                }
               
            }, Resource360Store.get_url);
        }
        /// <summary>
        /// The cache is never cleared, and its keys are the paths exactly as passed, so the same
        /// picture fetched under two different path strings is stored twice.
        /// </summary>
        static Dictionary<string,Texture2D> texures = new Dictionary<string,Texture2D>();
        static void _GetTexture(string path, Action<Texture2D> callback,string get_url,int _texWidth = texWidth,int _texHeight = texHeight)
        {
            Texture2D tex;
            MyLog.Log("GetTexure path:{0} ", path);
            // A cache hit calls back synchronously. A miss calls back later through the retrying
            // download, with null when the bytes are missing or do not decode.
            if (texures.TryGetValue(path, out tex))
            {
                if (callback != null) callback(tex);
                return;
            }
            Resource360Store.Request360ByteDataByLoopAsync(path, (buffer) =>
            {
                if (buffer != null && buffer.Length > 0)
                {
                    MyLog.Log("GetTexure path:{0} success", path);
                    // The 128x128 size is only a starting value: LoadImage resizes the texture to
                    // the image's real dimensions.
                    tex = new Texture2D(_texWidth, _texHeight, TextureFormat.ARGB32, false);
                    // When decoding fails, nothing is cached and the callback receives null.
                    if (!tex.LoadImage(buffer))
                    {
                        MyLog.LogError("GetTexure path:{0}", path);
                        if (callback != null) callback(null);
                    }
                    else
                    {
                        texures[path] = tex;
                        if (callback != null) callback(tex);
                    }
                }
                else if (callback != null) callback(null);
            }, get_url);
        }
        static void _PutTexture(string path, byte[] buffer, Action<Texture2D>callback)
        {
            MyLog.Log("PutTexture {0},buff:{1}",path,buffer.Length);
            Resource360Store.Put360ByteDataAsync(path, buffer, (ret) =>
            {
                Texture2D tex = null;
                if (ret)
                {
                    //进行解码 
                    try
                    {
                        tex = new Texture2D(texWidth, texHeight, TextureFormat.ARGB32, false);
                        // Passing true to LoadImage drops the CPU copy of the pixels after upload,
                        // so the texture cannot be read back with GetPixels.
                        if (tex.LoadImage(buffer,true)) texures[path] = tex;
                        else tex = null;
                    }
                    catch (Exception ex)
                    {
                        MyLog.LogWarning("PutTexture path:{0},length:{1} error:{2}", path, buffer.Length, ex);
                        tex = null;
                    }
                }
                if (callback != null) callback(tex);
            });
        }

        /// <summary>
        /// Returns the table entry's url when path is empty, an empty string when res_id has no
        /// entry, and otherwise the storage URL of root_path plus path.
        /// </summary>
        public static string GetIconUrl(int res_id, string path) 
        {

            if (string.IsNullOrEmpty(path))
            {
                var info = TableMgr.singleton._headIcon[res_id];
                if (info != null)
                {
                    return info.url;
                }
                return string.Empty;
            }
            return Resource360Store.GetPathUrl(root_path+path);
        }
    }
}
