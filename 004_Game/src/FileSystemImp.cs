/*
 * Reads the client's own files (tables, word lists) by their path under Resources, where the
 * built-in data is packed. ReadText gives null for a file that is not there.
 */
using UnityEngine;

namespace Game
{
    public class FileSystemImp : Singleton<FileSystemImp>
    {
        public string ReadText(string path)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            return asset == null ? null : asset.text;
        }
    }
}
