/*
 * Builds a 100x100 RGBA32 texture, fills it with opaque white and shows it in the RawImage. It
 * then allocates a byte buffer for one full frame and creates a video object from the platform
 * manager.
 */
using Game;
using Game.Platform;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
public class testTexture : MonoBehaviour
{
    [SerializeField]
    RawImage img;
    Texture2D tex2D;
    Color32[] colors;
    byte[] color_buff;
	void Start () 
    {
        tex2D = new Texture2D(100, 100, TextureFormat.RGBA32, false);
        // 100 * 100 = 10000, one Color32 per texel.
        colors = new Color32[10000];

        for (int i = 0; i < colors.Length; i++)
        {
            colors[i] = new Color32(255, 255, 255, 255);
        }

        tex2D.SetPixels32(colors);
        tex2D.Apply();
        img.texture = tex2D;
        // 100 * 100 * 4 = 40000 bytes, one byte per RGBA channel of every pixel.
        color_buff = new byte[tex2D.width * tex2D.height * 4];

        video = Singleton<PlatformMgr>.singleton.CreateVideo();
	}
    IVideo video;

    void Update()
    {
    }
}

}
