// A stand-in for the Unity engine: sprites, cameras that paint each sprite as a rectangle of its
// colour, textures with PNG through BigGustave, and particle systems that count what they emit.
using System;
using System.Linq;
using BigGustave;

namespace UnityEngine
{
    /// <summary>A blank placeholder.</summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);
        public static CameraCallback onPreRender, onPostRender;

        public float orthographicSize = 5;
        public Color backgroundColor = new Color(0.2f, 0.3f, 0.5f);
        public RenderTexture targetTexture;

        /// <summary>
        /// Unity gives the first enabled camera tagged MainCamera; this stub takes any enabled
        /// camera and ignores tags.
        /// </summary>
        public static Camera main => FindObjectsByType<Camera>(FindObjectsSortMode.None).FirstOrDefault(camera => camera.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x - Screen.width / 2f) * unit, center.y + (position.y - Screen.height / 2f) * unit, position.z);
        }

        public void Render()
        {
            onPreRender?.Invoke(this);
            RenderTexture target = targetTexture;
            Array.Fill(target.pixels, (Color32)backgroundColor);
            float scale = target.height / (2 * orthographicSize);
            Vector3 center = transform.position;
            // Each enabled SpriteRenderer is painted as a solid rectangle of its colour, sized by
            // its world scale. The sprite's image, rotation and drawing order are ignored, unlike
            // Unity, which draws the sprite itself.
            foreach (SpriteRenderer sprite in FindObjectsByType<SpriteRenderer>(FindObjectsSortMode.None).Where(sprite => sprite.enabled))
            {
                Vector3 position = sprite.transform.position, size = sprite.transform.lossyScale;
                int left = (int)((position.x - center.x - Math.Abs(size.x) / 2) * scale + target.width / 2f);
                int bottom = (int)((position.y - center.y - Math.Abs(size.y) / 2) * scale + target.height / 2f);
                int right = left + (int)(Math.Abs(size.x) * scale), top = bottom + (int)(Math.Abs(size.y) * scale);
                for (int y = Math.Max(bottom, 0); y < Math.Min(top, target.height); y++)
                {
                    for (int x = Math.Max(left, 0); x < Math.Min(right, target.width); x++)
                        target.pixels[y * target.width + x] = sprite.color;
                }
            }
            onPostRender?.Invoke(this);
        }
    }

    public class Texture : Object
    {
        internal Color32[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }

        internal void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, int mipCount) => Resize(width, height);
    }

    /// <summary>Pixels run from the bottom row up, as in Unity.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) => Resize(width, height);
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) => Resize(width, height);

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void SetPixels32(Color32[] colors) => colors.CopyTo(pixels, 0);
        /// <summary>
        /// Does nothing here, whereas Unity uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                    pixels[(destY + y) * width + destX + x] = from.pixels[((int)source.y + y) * from.width + (int)source.x + x];
            }
        }

        public byte[] EncodeToPNG()
        {
            PngBuilder png = PngBuilder.Create(width, height, true);
            for (int i = 0; i < pixels.Length; i++)
                png.SetPixel(new Pixel(pixels[i].r, pixels[i].g, pixels[i].b, pixels[i].a, false), i % width, height - 1 - i / width);
            return png.Save();
        }

        public bool LoadImage(byte[] data)
        {
            Png png;
            try
            {
                png = Png.Open(data);
            }
            catch (Exception)
            {
                return false;
            }
            Resize(png.Width, png.Height);
            for (int i = 0; i < pixels.Length; i++)
            {
                Pixel pixel = png.GetPixel(i % width, height - 1 - i / width);
                pixels[i] = new Color32(pixel.R, pixel.G, pixel.B, pixel.A);
            }
            return true;
        }
    }

    public enum TextureFormat { RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0 }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;
            public float simulationSpeed { get => system.speed; set => system.speed = value; }
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Color32 startColor { get; set; }
            public float startSize { get; set; }
        }

        [SerializeField] float speed = 1;

        public MainModule main => new MainModule { system = this };
        /// <summary>How many particles it has emitted.</summary>
        public int particleCount { get; private set; }

        /// <summary>
        /// Only the count grows and no particle exists, so particleCount never falls the way
        /// Unity's live count does as particles die.
        /// </summary>
        public void Emit(EmitParams emitParams, int count) => particleCount += count;
    }
}
