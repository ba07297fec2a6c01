/*
 * Serializable description of an asset bundle set: AssetBundleData holds one bundle's id, crc,
 * version, name, dependency ids and asset names, and AssetBundleDatas collects those entries with
 * the current version, the version list and file-name constants.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    [Serializable]
    public class AssetBundleData
    {
        public int id;
        public UInt32 crc;
        public string ver;
        public string name;
        public List<int> depends = new List<int>();
        public List<string> Assets = new List<string>();
        public bool download;
        public int size;
    }

    [Serializable]
    public class AssetBundleDatas
    {
        public static readonly string cAllFileListNameWithoutExtension = "AllFileList";
        public static readonly string cAllFileListName = cAllFileListNameWithoutExtension + ".xml";
        public static readonly string cBundleExtension = ".unity3d";
        public static readonly string cBundleZipExtension = ".zip";
        public string curVersion;
        public List<string> allVersions = new List<string>();
        public List<AssetBundleData> bundles = new List<AssetBundleData>();

        /// <summary>
        /// Linear search by exact string match; returns the first matching position, or -1 when the
        /// version is not listed.
        /// </summary>
        public int GetVertionIndex(string version)
        {
            return allVersions.FindIndex(x => x == version);
        }
    }

}
