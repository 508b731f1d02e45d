// Stand-in for the Unity engine (a host program, not rebuilt here): assets and built-in components.
// Textures hold their pixels in memory (PNG through SkiaSharp); there is no renderer, so ReadPixels
// leaves the pixels blank. Resources are files under Resources/ beside the binary. The model asset
// bundle is missing art: a placeholder model with the "solid" and "wire" children every model has.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using SkiaSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24
    }

    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    public class WebCamTexture : Texture
    {
    }

    public class Texture2D : Texture
    {
        private int w;
        private int h;
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
        }

        public override int width { get { return w; } }
        public override int height { get { return h; } }

        public bool Resize(int width, int height)
        {
            w = width;
            h = height;
            pixels = new Color[width * height];
            return true;
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// Does nothing, as the pixels live only in this array; in Unity, Apply uploads the changes
        /// to the graphics card.
        /// </summary>
        public void Apply()
        {
        }

        // Unity keeps rows bottom up; an image file keeps them top down.
        public byte[] EncodeToPNG()
        {
            byte[] rgba = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    Color c = pixels[(h - 1 - y) * w + x];
                    int i = (y * w + x) * 4;
                    rgba[i] = Byte(c.r);
                    rgba[i + 1] = Byte(c.g);
                    rgba[i + 2] = Byte(c.b);
                    rgba[i + 3] = Byte(c.a);
                }
            }
            using (SKBitmap bitmap = new SKBitmap(new SKImageInfo(w, h, SKColorType.Rgba8888, SKAlphaType.Unpremul)))
            {
                Marshal.Copy(rgba, 0, bitmap.GetPixels(), rgba.Length);
                using (SKData data = bitmap.Encode(SKEncodedImageFormat.Png, 100))
                    return data.ToArray();
            }
        }

        public bool LoadImage(byte[] data)
        {
            using (SKCodec codec = SKCodec.Create(new MemoryStream(data)))
            {
                if (codec == null)
                    return false;
                SKImageInfo info = codec.Info.WithColorType(SKColorType.Rgba8888).WithAlphaType(SKAlphaType.Unpremul);
                using (SKBitmap bitmap = SKBitmap.Decode(codec, info))
                {
                    Resize(info.Width, info.Height);
                    byte[] rgba = new byte[w * h * 4];
                    Marshal.Copy(bitmap.GetPixels(), rgba, 0, rgba.Length);
                    for (int y = 0; y < h; y++)
                    {
                        for (int x = 0; x < w; x++)
                        {
                            int i = (y * w + x) * 4;
                            pixels[(h - 1 - y) * w + x] = new Color(rgba[i] / 255f, rgba[i + 1] / 255f, rgba[i + 2] / 255f, rgba[i + 3] / 255f);
                        }
                    }
                }
            }
            return true;
        }

        private static byte Byte(float v)
        {
            return (byte)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f);
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Material : Object
    {
    }

    public class AnimationClip : Object
    {
    }

    public static class Resources
    {
        private static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>Any file under Resources/ whose path without extension is path; null when absent.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.Name;
            Object asset;
            if (loaded.TryGetValue(key, out asset))
                return asset;
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
                {
                    if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(full))
                        continue;
                    string ext = Path.GetExtension(file).ToLowerInvariant();
                    Object candidate;
                    if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
                    {
                        Texture2D tex = new Texture2D(2, 2);
                        tex.LoadImage(File.ReadAllBytes(file));
                        candidate = tex;
                    }
                    else
                    {
                        TextAsset text = new TextAsset();
                        text.text = File.ReadAllText(file);
                        candidate = text;
                    }
                    candidate.name = Path.GetFileName(full);
                    if (systemTypeInstance.IsInstanceOfType(candidate))
                    {
                        asset = candidate;
                        break;
                    }
                }
            }
            loaded[key] = asset;
            return asset;
        }
    }

    public static class Caching
    {
        /// <summary>
        /// Always true here, whereas Unity's can be false until the cache is ready.
        /// </summary>
        public static bool ready { get { return true; } }
    }

    public class WWW
    {
        private byte[] data;
        private Texture2D tex;

        public string error;
        public AssetBundle assetBundle;

        /// <summary>file:// URLs read the file; there is no network here, so anything else fails.</summary>
        public WWW(string url)
        {
            if (url.StartsWith("file://"))
            {
                try
                {
                    data = File.ReadAllBytes(url.Substring(7));
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            }
            else
                error = "Couldn't resolve host name";
        }

        private WWW()
        {
        }

        /// <summary>
        /// Ignores url and version and returns a finished request holding an empty bundle, with no
        /// download or cache, unlike Unity.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            WWW www = new WWW();
            www.assetBundle = new AssetBundle();
            return www;
        }

        /// <summary>
        /// Always true, so Engine.Resume never holds a coroutine on a WWW; in Unity it stays false
        /// until the download ends.
        /// </summary>
        public bool isDone { get { return true; } }

        public string text { get { return data == null ? string.Empty : Encoding.UTF8.GetString(data); } }

        public Texture2D texture
        {
            get
            {
                if (tex == null)
                {
                    tex = new Texture2D(2, 2);
                    if (data != null)
                        tex.LoadImage(data);
                }
                return tex;
            }
        }
    }

    public class AssetBundle : Object
    {
        /// <summary>
        /// Ignores type and builds a new object on every call, where Unity returns the asset stored
        /// under that name.
        /// </summary>
        public Object Load(string name, Type type)
        {
            GameObject model = new GameObject(name, false);
            foreach (string part in new string[] { "solid", "wire" })
            {
                GameObject child = new GameObject(part, false);
                child.AddComponent<MeshRenderer>();
                child.transform.parent = model.transform;
            }
            return model;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public class Renderer : Component
    {
        public Material material;
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Rigidbody : Component
    {
        public bool freezeRotation;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>Orthographic: the screen maps onto a box 2*size high, at depth z in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 local = new Vector3(
                (position.x / Screen.width * 2f - 1f) * orthographicSize * aspect,
                (position.y / Screen.height * 2f - 1f) * orthographicSize,
                position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Animation : Behaviour
    {
        private Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        private bool playing;

        public bool isPlaying { get { return playing; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            clips[newName] = clip;
        }

        /// <summary>
        /// Only records whether a clip of that name was added, where Unity fades to it over time.
        /// </summary>
        public void CrossFade(string animation)
        {
            playing = clips.ContainsKey(animation);
        }

        /// <summary>
        /// Stops playing whatever name is given, where Unity stops only the named animation.
        /// </summary>
        public void Stop(string name)
        {
            playing = false;
        }
    }

    public class AudioSource : Behaviour
    {
        public int plays;

        /// <summary>
        /// Counts the calls instead of playing a sound.
        /// </summary>
        public void Play()
        {
            plays++;
        }
    }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset;
        public Texture texture;
    }

    public class GUIText : Behaviour
    {
        public string text = string.Empty;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Out.WriteLine(message);
        }
    }

    /// <summary>The Android activity is the host: a call hands its name to the host.</summary>
    public class AndroidJavaObject
    {
        /// <summary>
        /// Passes on only the method name and drops args, where Unity calls the Java method with
        /// them.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            if (Engine.ActivityCall != null)
                Engine.ActivityCall(methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        /// <summary>
        /// Ignores fieldName and returns a new object whose calls reach the host, where Unity reads
        /// the Java static field.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            return (T)(object)new AndroidJavaObject();
        }
    }
}
