// Stand-in for Unity's renderer and device side, which is not rebuilt: renderers, materials, sprites and
// shaders only hold their values; Texture2D reads a blank screen (its PNG is a real one); particles only
// start; AudioSource prints the clip that plays. Gradient evaluates its colour keys for DOGradientColor.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which gives null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public Vector2 mainTextureOffset;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>
        /// mainTextureOffset is not copied here, while Unity's copy takes every property of the
        /// source.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            shader = source.shader;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        [SerializeField] Material m_sharedMaterial;
        [NonSerialized] Material m_material;

        // As in Unity, each renderer gets its own copy of its material when the material is asked for.
        public Material material
        {
            get { return m_material ?? (m_material = new Material(m_sharedMaterial)); }
            set { m_sharedMaterial = value; m_material = null; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Play does nothing here; Unity starts emitting particles.
        /// </summary>
        public void Play()
        {
        }
    }

    public class Animator : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("Sound: " + clip.name);
        }
    }

    public class AnimationCurve
    {
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
    }

    public class Gradient
    {
        GradientColorKey[] colorKeys = new GradientColorKey[0];

        /// <summary>
        /// alphaKeys is ignored, so Evaluate takes alpha from the colour keys' colours, where Unity
        /// takes it from the alpha keys.
        /// </summary>
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
        }

        public Color Evaluate(float time)
        {
            for (int i = 1; i < colorKeys.Length; i++)
            {
                if (time <= colorKeys[i].time || i == colorKeys.Length - 1)
                {
                    float span = colorKeys[i].time - colorKeys[i - 1].time;
                    float t = span <= 0f ? 1f : Mathf.Clamp((time - colorKeys[i - 1].time) / span, 0f, 1f);
                    return Color.LerpUnclamped(colorKeys[i - 1].color, colorKeys[i].color, t);
                }
            }
            return colorKeys.Length > 0 ? colorKeys[0].color : Color.white;
        }
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Object
    {
        readonly int width, height;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        // A real PNG of the blank (black) screen: signature, IHDR, one zlib IDAT of empty rows, IEND.
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            MemoryStream header = new MemoryStream();
            header.Write(bigEndian(width));
            header.Write(bigEndian(height));
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            chunk(png, "IHDR", header.ToArray());
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Fastest))
            {
                z.Write(new byte[height * (1 + width * 3)]);
            }
            chunk(png, "IDAT", pixels.ToArray());
            chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] bigEndian(int value)
        {
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        static uint crc(byte[] data)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
            }
            return ~c;
        }

        static void chunk(MemoryStream png, string type, byte[] data)
        {
            byte[] typed = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(typed, 0);
            data.CopyTo(typed, 4);
            png.Write(bigEndian(data.Length));
            png.Write(typed);
            png.Write(bigEndian((int)crc(typed)));
        }
    }
}
