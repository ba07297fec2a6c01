using UnityEngine;
using Game.UI;
using SevenZip.Compression.LZMA;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace Game
{
    public class TestWeiXin : MonoBehaviour
    {
        public GameObject WeiXin;

        void Awake()
        {
            if (!WeiXin)
            {
                return;
            }
            WeiXin.SetActive(true);
        }
    }
}
