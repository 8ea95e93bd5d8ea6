// Stand-in for the Unity engine: cameras, textures, materials, renderers, animators and sound. Nothing is drawn.
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public RenderTexture targetTexture;

        public static Camera main => GameObject.ActiveComponents<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

        // Orthographic, looking along +z, over the whole screen.
        float PixelsPerUnit => Screen.height / (2 * orthographicSize);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(Screen.width / 2f + d.x * PixelsPerUnit, Screen.height / 2f + d.y * PixelsPerUnit, d.z);
        }

        /// <summary>
        /// The camera's rotation is ignored, and the ray always points along +z, unlike Unity.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(transform.position +
            new Vector3((pos.x - Screen.width / 2f) / PixelsPerUnit, (pos.y - Screen.height / 2f) / PixelsPerUnit, 0), Vector3.forward);

        // No renderer here: the target texture, if any, is cleared to the background colour.
        public void Render()
        {
            if (targetTexture != null) Array.Fill(targetTexture.pixels, backgroundColor);
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, ETC2_RGBA8 = 47 }

    public class Texture : Object
    {
        internal Color32[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }

        internal Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }
    }

    public class Texture3D : Texture
    {
        internal Texture3D() : base(0, 0) { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) : base(width, height) { }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; }

        public Texture2D(int width, int height, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipChain = true) : base(width, height)
            => format = textureFormat;

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void SetPixels32(Color32[] colors) => colors.CopyTo(pixels, 0);
        public void Apply() { } // nothing to upload: there is no GPU here

        public void ReadPixels(Rect source, int destX, int destY)
        {
            var from = RenderTexture.active;
            for (int y = 0; y < source.height; y++)
                for (int x = 0; x < source.width; x++)
                    pixels[(destY + y) * width + destX + x] = from.pixels[((int)source.y + y) * from.width + (int)source.x + x];
        }

        static byte[] Bytes(IEnumerable<Color32> colors) => colors.SelectMany(c => new[] { c.r, c.g, c.b, c.a }).ToArray();

        /// <summary>
        /// The bytes are always four per pixel in RGBA order, whatever the format is, whereas Unity
        /// returns data in the texture's own format, for example three bytes per pixel for RGB24.
        /// </summary>
        public byte[] GetRawTextureData() => Bytes(pixels);

        // Image files list their rows from the top; Unity's pixels start at the bottom.
        byte[] Encode(Action<byte[], Stream> write)
        {
            var stream = new MemoryStream();
            write(Bytes(Enumerable.Range(0, height).Reverse().SelectMany(y => pixels.Skip(y * width).Take(width))), stream);
            return stream.ToArray();
        }

        public byte[] EncodeToPNG() => Encode((data, s) => new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlueAlpha, s));
        public byte[] EncodeToJPG(int quality) => Encode((data, s) => new ImageWriter().WriteJpg(data, width, height, ColorComponents.RedGreenBlueAlpha, s, quality));
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are ignored, whereas Unity uses them to cut and place the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new();

        public Material() { } // a plain material: there are no shaders here
        public Material(Material source) => properties = new Dictionary<string, object>(source.properties);

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        T Get<T>(string name) => properties.TryGetValue(name, out var v) ? (T)v : default;
        public void SetFloat(string name, float value) => properties[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetColor(string name, Color value) => properties[name] = value;
        public Color GetColor(string name) => Get<Color>(name);
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name);
    }

    public class Mesh : Object { }

    public class Renderer : Component
    {
        public Material material;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> weights = new();

        public void SetBlendShapeWeight(int index, float value) => weights[index] = value;
        public float GetBlendShapeWeight(int index) => weights.GetValueOrDefault(index);
        public void BakeMesh(Mesh mesh) { } // no geometry here to bake
    }

    public class ParticleSystem : Component { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true from then on, whereas Unity sets it back to false when the clip
        /// ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => name == state;
    }

    public class Animator : Behaviour
    {
        // The state last asked for: no clip is played here.
        public string state { get; private set; }

        public void Play(string stateName) => state = stateName;
        public void CrossFade(string stateName, float normalizedTransitionDuration) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }
}
