/*
 * Stands in for Unity's art, sound and scene components: textures, sprites, materials, clips,
 * animation, canvas, camera, terrain, webcam and asset bundles are blank placeholders that keep
 * the values set on them; nothing is drawn or played, but what an AudioSource plays is printed as
 * "sound: Play(clip)" or "sound: PlayOneShot(clip)".
 */
using System;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

    public enum ScaleMode { ScaleToFit = 2 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        public static Texture2D CreateExternalTexture(int width, int height, TextureFormat format, bool mipmap, bool linear, IntPtr nativeTex)
        {
            return new Texture2D(width, height);
        }

        // Takes any non-empty data as an image; the texture stays blank.
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            // Unity's LoadImage also resizes the texture to the image it decodes; here width and
            // height keep their old values.
            return data != null && data.Length > 0;
        }

        public void LoadRawTextureData(IntPtr data, int size)
        {
        }

        public void SetPixels32(Color32[] colors)
        {
        }

        public void Apply(bool updateMipmaps = true)
        {
        }
    }

    public class WebCamTexture : Texture
    {
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            width = requestedWidth;
            height = requestedHeight;
        }

        /// <summary>
        /// Always empty in this stub, where Unity lists the machine's cameras.
        /// </summary>
        public static WebCamDevice[] devices { get { return new WebCamDevice[0]; } }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public struct WebCamDevice
    {
        public string name { get; set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // rect and pivot are ignored here; Unity builds the sprite from that part of the
            // texture.
            return new Sprite { texture = texture };
        }
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AssetBundle : Object
    {
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        // Playing from Play or a one-shot until Stop: nothing is heard, so nothing ends by itself.
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("sound: Play({0})", clip?.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            isPlaying = true;
            Console.WriteLine("sound: PlayOneShot({0})", clip?.name);
        }
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName)
        {
        }

        public void CrossFade(string stateName, float transitionDuration)
        {
        }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Each lookup gives a fresh state, so time and speed set on it are lost, unlike Unity's
        /// lasting state per clip.
        /// </summary>
        public AnimationState this[string name] { get { return new AnimationState(); } }

        public bool Play(string animation)
        {
            return true;
        }
    }

    public class AnimationState
    {
        public float time { get; set; }
        public float speed { get; set; }
        public float length { get { return 0; } }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class Camera : Behaviour
    {
    }

    public class Terrain : Behaviour
    {
    }

    public class Collider : Component
    {
        // There is no ground to hit.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }
}
