// Stand-in for UnityEngine's textures and sprites (Unity engine): sizes and blank pixels; EncodeToPNG writes a real PNG.
using System.IO;
using System.IO.Compression;
using System.Text;
using StandIn;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        static RenderTexture()
        {
            EngineHost.Resetting += () => active = null;
        }

        /// <summary>
        /// depth is ignored here; Unity gives the texture a depth buffer with that many bits.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Texture2D : Texture
    {
        // RGBA bytes, bottom row first as in Unity.
        private readonly byte[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        /// <summary>Nothing is drawn into render textures, so the read area becomes opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // Only the size of source counts here; Unity also reads from its x and y on the active
            // render texture.
            for (int y = destY; y < destY + (int)source.height && y < height; y++)
            {
                for (int x = destX; x < destX + (int)source.width && x < width; x++)
                {
                    int i = (y * width + x) * 4;
                    pixels[i] = pixels[i + 1] = pixels[i + 2] = 0;
                    pixels[i + 3] = 255;
                }
            }
        }

        /// <summary>
        /// Empty, as there is nothing to upload; Unity's Apply sends the changed pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            byte[] header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8; // bits per channel
            header[9] = 6; // RGBA
            Chunk(png, "IHDR", header);
            MemoryStream packed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    zlib.WriteByte(0); // no row filter
                    zlib.Write(pixels, y * width * 4, width * 4);
                }
            }
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void BigEndian(byte[] buffer, int at, int value)
        {
            buffer[at] = (byte)(value >> 24);
            buffer[at + 1] = (byte)(value >> 16);
            buffer[at + 2] = (byte)(value >> 8);
            buffer[at + 3] = (byte)value;
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            byte[] tail = new byte[4];
            BigEndian(tail, 0, (int)~crc);
            png.Write(head);
            png.Write(data);
            png.Write(tail);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// rect and pivot are ignored here; in Unity they set the sprite's area and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }
}
