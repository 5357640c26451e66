// Stand-in for the game engine's rendering, audio and physics parts: pixel textures (PNG through ImageSharp), cameras that
// fill their target with the background colour, lights, particles, canvases, meshes, audio sources, colliders. Draws nothing.
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    // Pixels row by row from the bottom; coordinates outside repeat.
    public class Texture : Object
    {
        internal Color[] px;
        internal int w, h;
        internal bool opaque;
        public int width { get { return w; } }
        public int height { get { return h; } }

        internal void Size(int width, int height) { w = width; h = height; px = new Color[w * h]; }
        int At(int x, int y) { return (((y % h) + h) % h) * w + ((x % w) + w) % w; }
        internal Color Get(int x, int y) { return px[At(x, y)]; }
        internal void Put(int x, int y, Color c) { if (opaque) c.a = 1; px[At(x, y)] = c; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { Size(width, height); }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Size(width, height);
            opaque = textureFormat == TextureFormat.RGB24;
            if (opaque) Array.Fill(px, Color.black);
        }

        public Color GetPixel(int x, int y) { return Get(x, y); }
        public void SetPixel(int x, int y, Color color) { Put(x, y, color); }
        public Color32[] GetPixels32() { return Array.ConvertAll(px, c => (Color32)c); }

        // Reads from RenderTexture.active (no active target: the screen, black).
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture src = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    Put(destX + x, destY + y, src is null ? Color.black : src.Get((int)source.x + x, (int)source.y + y));
        }

        // Nothing to upload: the stand-in keeps only the pixels.
        public void Apply(bool updateMipmaps = true) { }

        public byte[] EncodeToPNG()
        {
            using (var img = new Image<Rgba32>(w, h))
            using (var ms = new MemoryStream())
            {
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                    {
                        Color32 c = px[y * w + x];
                        img[x, h - 1 - y] = new Rgba32(c.r, c.g, c.b, c.a);
                    }
                img.SaveAsPng(ms);
                return ms.ToArray();
            }
        }
    }

    public class Sprite : Object { }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public Color backgroundColor;
        public float orthographicSize = 5f;
        public void Render() { if (targetTexture != null) Array.Fill(targetTexture.px, backgroundColor); }
    }

    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour { public LightShadows shadows; }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true from then on in this stub; in Unity it turns false once a
        /// non-looping system finishes.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour { public int sortingOrder; }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
        public int vertexCount { get { return vertices.Length; } }
    }
    public class MeshFilter : Component
    {
        Mesh m;
        public Mesh mesh { get { return m ?? (m = new Mesh()); } set { m = value; } }
        internal override void Cloned() { if (m != null) m = new Mesh { vertices = m.vertices, colors = m.colors }; }
    }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, whether or not a clip is set. In Unity it
        /// turns false when the clip ends, and Play without a clip plays nothing. PlayOneShot
        /// ignores its clip argument.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Collider : Component { public bool enabled = true; }
    public class BoxCollider : Collider { }
    public class Rigidbody : Component { }
}
