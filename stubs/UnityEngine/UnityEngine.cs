// A plain stand-in for the Unity engine, not the engine itself: only the members that the scripts
// in src/ call, written from those calls. The renderer is a pixel buffer (Screen) that
// GUI.DrawTexture draws into and ScreenCapture saves as a PNG; Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BigGustave;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        R, W, P,
        UpArrow, DownArrow, RightArrow, LeftArrow
    }

    public enum FilterMode
    {
        Point
    }

    public enum ScaleMode
    {
        ScaleToFit
    }

    public class GameObject
    {
        internal bool destroyed;
    }

    public class MonoBehaviour
    {
        public GameObject gameObject { get; internal set; }

        internal readonly List<(IEnumerator routine, double resumeAt, int frame)> coroutines = new();

        /// <summary>
        /// Marks the object destroyed; the engine stops running it, but the caller carries on.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.destroyed = true;
        }

        /// <summary>
        /// Frees the texture's pixels; it is not to be drawn again.
        /// </summary>
        public static void Destroy(Texture2D texture)
        {
            texture.pixels = null;
        }

        /// <summary>
        /// Runs the routine at once up to its first yield, then the engine resumes it when its
        /// wait has passed on the frame clock.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Resume(routine);
        }

        internal void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                double wait = routine.Current is WaitForSeconds w ? w.seconds : 0;
                coroutines.Add((routine, Engine.time + wait, Engine.frame));
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Input
    {
        private static HashSet<KeyCode> held = new();
        private static HashSet<KeyCode> previous = new();
        private static float wheel;

        internal static void SetFrame(IEnumerable<KeyCode> keys, float scroll)
        {
            previous = held;
            held = new HashSet<KeyCode>(keys);
            wheel = scroll;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !previous.Contains(key);

        public static float GetAxisRaw(string axisName) => axisName == "Mouse ScrollWheel" ? wheel : 0;
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static bool operator ==(Color left, Color right) =>
            left.r == right.r && left.g == right.g && left.b == right.b && left.a == right.a;

        public static bool operator !=(Color left, Color right) => !(left == right);

        public override bool Equals(object other) => other is Color c && this == c;

        public override int GetHashCode() => HashCode.Combine(r, g, b, a);

        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));

        private static byte ToByte(float value) => (byte)MathF.Round(Math.Clamp(value, 0f, 1f) * 255f);
    }

    public record struct Vector2Int(int x, int y);

    /// <summary>
    /// Pixels are stored row by row with row 0 at the bottom, as SetPixels32 takes them.
    /// </summary>
    public class Texture2D
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public FilterMode filterMode { get; set; }
        internal Color32[] pixels;

        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        internal void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        /// <summary>
        /// Coordinates off the texture are clamped to its edge.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            Color32 p = pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
            return new Color(p.r / 255f, p.g / 255f, p.b / 255f, p.a / 255f);
        }

        public void SetPixels32(Color32[] colors)
        {
            colors.CopyTo(pixels, 0);
        }

        /// <summary>
        /// There is no GPU: the renderer reads the pixels straight from this texture.
        /// </summary>
        public void Apply()
        {
        }
    }

    public static class ImageConversion
    {
        /// <summary>
        /// Replaces the texture with a PNG image, resized to it.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            Png png = Png.Open(data);
            tex.Resize(png.Width, png.Height);
            for (int y = 0; y < png.Height; y++)
            {
                for (int x = 0; x < png.Width; x++)
                {
                    Pixel p = png.GetPixel(x, y);
                    tex.pixels[(png.Height - 1 - y) * png.Width + x] = new Color32(p.R, p.G, p.B, p.A);
                }
            }
            return true;
        }
    }

    public static class Random
    {
        public static int Range(int minInclusive, int maxExclusive) => System.Random.Shared.Next(minInclusive, maxExclusive);

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + System.Random.Shared.NextSingle() * (maxInclusive - minInclusive);
    }

    public static class Mathf
    {
        /// <summary>
        /// 2-D gradient noise: a pseudo-random unit gradient at each integer lattice point, blended
        /// with a smooth fade. It is 0.5 at every lattice point and stays within 0 to 1.
        /// </summary>
        public static float PerlinNoise(float x, float y)
        {
            int x0 = (int)MathF.Floor(x);
            int y0 = (int)MathF.Floor(y);
            float fx = x - x0;
            float fy = y - y0;
            float u = Fade(fx);
            float bottom = Blend(Gradient(x0, y0, fx, fy), Gradient(x0 + 1, y0, fx - 1, fy), u);
            float top = Blend(Gradient(x0, y0 + 1, fx, fy - 1), Gradient(x0 + 1, y0 + 1, fx - 1, fy - 1), u);
            // The blend of unit gradients lies within plus or minus the square root of a half.
            return Blend(bottom, top, Fade(fy)) * 0.70710677f + 0.5f;
        }

        private static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);

        private static float Blend(float from, float to, float t) => from + (to - from) * t;

        private static float Gradient(int ix, int iy, float dx, float dy)
        {
            uint h = (uint)ix * 0x8da6b343u ^ (uint)iy * 0xd8163841u;
            h ^= h >> 15;
            h *= 0x2c1b3c6du;
            h ^= h >> 12;
            float angle = h * (2f * MathF.PI / 4294967296f);
            return MathF.Cos(angle) * dx + MathF.Sin(angle) * dy;
        }
    }

    /// <summary>
    /// The screen's pixels, row 0 at the top as GUI y grows downwards.
    /// </summary>
    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        internal static Color32[] pixels = new Color32[0];

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            pixels = new Color32[width * height];
        }

        internal static void Clear()
        {
            Array.Fill(pixels, new Color32(0, 0, 0, 255));
        }
    }

    public static class GUI
    {
        /// <summary>
        /// ScaleToFit: the texture keeps its aspect, centred in the rect, nearest texel, clipped to
        /// the screen, texture row 0 at the bottom.
        /// </summary>
        public static void DrawTexture(Rect position, Texture2D image, ScaleMode scaleMode)
        {
            float scale = Math.Min(position.width / image.width, position.height / image.height);
            if (scale <= 0)
                return;
            float left = position.x + (position.width - image.width * scale) / 2;
            float top = position.y + (position.height - image.height * scale) / 2;
            int firstX = Math.Max(0, (int)MathF.Ceiling(left - 0.5f));
            int lastX = Math.Min(Screen.width, (int)MathF.Ceiling(left + image.width * scale - 0.5f));
            int firstY = Math.Max(0, (int)MathF.Ceiling(top - 0.5f));
            int lastY = Math.Min(Screen.height, (int)MathF.Ceiling(top + image.height * scale - 0.5f));
            for (int py = firstY; py < lastY; py++)
            {
                int ty = image.height - 1 - Math.Min(image.height - 1, (int)((py + 0.5f - top) / scale));
                for (int px = firstX; px < lastX; px++)
                {
                    int tx = Math.Min(image.width - 1, (int)((px + 0.5f - left) / scale));
                    Screen.pixels[py * Screen.width + px] = image.pixels[ty * image.width + tx];
                }
            }
        }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename)
        {
            PngBuilder png = PngBuilder.Create(Screen.width, Screen.height, true);
            for (int y = 0; y < Screen.height; y++)
            {
                for (int x = 0; x < Screen.width; x++)
                {
                    Color32 p = Screen.pixels[y * Screen.width + x];
                    png.SetPixel(p.r, p.g, p.b, x, y);
                }
            }
            File.WriteAllBytes(filename, png.Save());
        }
    }
}
