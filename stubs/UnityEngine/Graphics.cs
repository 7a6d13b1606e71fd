// Stand-in for Unity's assets and scene components, kept as data with no renderer, physics or
// sound device: Camera, AudioSource and AudioClip, Animator, colliders, meshes, renderers,
// sprites, materials, fonts, Texture2D (a real PNG of the blank screen) and GUI.Label.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }

        public static Camera main => Engine.Objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        internal override string Describe() => "Camera background " + backgroundColor;
    }

    public class AudioClip : Object
    {
        public float length { get; }

        internal AudioClip(string name, byte[] wav)
        {
            this.name = name;
            var byteRate = BitConverter.ToInt32(wav, 28);
            for (var i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
            {
                if (Encoding.ASCII.GetString(wav, i, 4) == "data")
                {
                    length = (float)BitConverter.ToInt32(wav, i + 4) / byteRate;
                }
            }
        }

        /// <summary>
        /// Always returns true and loads nothing, while Unity's LoadAudioData starts loading the
        /// clip data and reports whether that began.
        /// </summary>
        public bool LoadAudioData() => true;
    }

    public class AudioSource : Behaviour
    {
        private bool playing;
        private double startedAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;

        public bool isPlaying => playing && clip != null && (loop || Engine.Now < startedAt + clip.length);

        public void Play()
        {
            playing = true;
            startedAt = Engine.Now;
            Console.WriteLine("AudioSource plays " + (clip == null ? "nothing" : clip.name) + (loop ? " (loop)" : ""));
        }

        public void Stop() => playing = false;

        /// <summary>
        /// Only prints a line, while Unity creates a temporary GameObject with an AudioSource that
        /// plays the clip at that position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) =>
            Console.WriteLine("AudioSource.PlayClipAtPoint " + clip.name + " at " + position);

        internal override string Describe() => "AudioSource " + (clip == null ? "none" : clip.name) + (isPlaying ? " playing" : "");
    }

    public class Animator : Behaviour
    {
        private readonly SortedDictionary<string, bool> values = new SortedDictionary<string, bool>();

        public void SetBool(string name, bool value) => values[name] = value;

        internal override string Describe() => "Animator " + string.Join(" ", values.Select(v => v.Key + "=" + v.Value.ToString().ToLowerInvariant()));
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Collider2D : Behaviour
    {
    }

    public class Collision
    {
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        private Vector2[] uv = new Vector2[0];

        public void SetVertices(List<Vector3> list) => vertices = list.ToArray();

        /// <summary>
        /// The channel argument is ignored and each call overwrites the single set of UVs, unlike
        /// Unity, which keeps a separate set for each channel.
        /// </summary>
        public void SetUVs(int channel, List<Vector2> list) => uv = list.ToArray();

        /// <summary>
        /// Empty body: normals are never computed, while Unity recalculates them from the vertices
        /// and triangles.
        /// </summary>
        public void RecalculateNormals()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override string Describe() => "SpriteRenderer " + (sprite == null ? "none" : sprite.name) + (color.a < 1 ? " alpha " + color.a.ToString("F2") : "");
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class Font : Object
    {
    }

    public class Texture : Object
    {
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Texture
    {
        private readonly int width, height;
        private byte[] pixels;

        /// <summary>
        /// format and mipChain are ignored and the buffer is always three bytes a pixel, unlike
        /// Unity, which uses the format and builds mipmaps when mipChain is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        /// <summary>There is no renderer: the screen read is blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) => pixels = new byte[width * height * 3];

        /// <summary>
        /// Empty body, where Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            header.Write(BigEndian(width));
            header.Write(BigEndian(height));
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var data = new MemoryStream();
            using (var zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                for (var row = 0; row < height; row++)
                {
                    zlib.WriteByte(0);
                    zlib.Write(pixels, row * width * 3, width * 3);
                }
            }
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte[] BigEndian(int value) => BitConverter.GetBytes(value).Reverse().ToArray();

        private static void Chunk(Stream png, string type, byte[] data)
        {
            png.Write(BigEndian(data.Length));
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(body);
            var crc = 0xFFFFFFFFu;
            foreach (var b in body)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            }
            png.Write(BigEndian((int)~crc));
        }
    }

    public enum TextAnchor
    {
        MiddleLeft
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; } = new GUIStyleState();
        public int fontSize { get; set; }
    }

    public static class GUI
    {
        /// <summary>Kept for the scene print as the label of the component whose OnGUI runs.</summary>
        public static void Label(Rect position, string text, GUIStyle style) =>
            Engine.GuiOwner?.labels.Add("\"" + text + "\" at (" + position.x + ", " + position.y + ")");
    }
}
