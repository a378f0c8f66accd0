// Stand-in for Unity's textures, Material, Renderer, Animation and GL (no drawing).
using System;
using System.Threading;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4, RGB565 = 7, BGRA32 = 14 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        static long nextPtr;
        /// <summary>
        /// A per-texture counter, not a GPU handle as in Unity.
        /// </summary>
        readonly IntPtr ptr = new IntPtr(Interlocked.Increment(ref nextPtr));
        public int width { get; protected set; }
        public int height { get; protected set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public IntPtr GetNativeTexturePtr() { return ptr; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height;
        }
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
    }

    public class Renderer : Component
    {
        Material _material;
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
    }

    public class Animation : Behaviour
    {
        public string clip { get; private set; }
        public bool isPlaying { get { return clip != null; } }
        public bool Play(string animation) { clip = animation; return true; }
        /// <summary>
        /// Playback never ends on its own here: isPlaying stays true until Stop is called with the
        /// same name.
        /// </summary>
        public void Stop(string name) { if (clip == name) clip = null; }
    }

    public static class GL
    {
        public static void InvalidateState() { }
    }
}
