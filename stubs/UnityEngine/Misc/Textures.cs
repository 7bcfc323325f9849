// Stand-in for the Unity engine: textures (Texture2D keeps real pixels and reads and writes PNG; nothing is rendered into a RenderTexture).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int widthValue;
        internal int heightValue;

        public virtual int width
        {
            get { return widthValue; }
            set { widthValue = value; }
        }

        public virtual int height
        {
            get { return heightValue; }
            set { heightValue = value; }
        }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            widthValue = width;
            heightValue = height;
            this.depth = depth;
        }

        public static RenderTexture active { get; set; }

        public int depth { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            Allocate(width, height);
        }

        /// <summary>
        /// The format and mip-chain arguments are ignored, and the pixels are always kept as Color
        /// values. Unity stores the texture in the given format, with or without mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Allocate(width, height);
        }

        public override int width
        {
            get { return widthValue; }
            set { throw new InvalidOperationException("Texture2D.width cannot be set; create a new texture instead."); }
        }

        public override int height
        {
            get { return heightValue; }
            set { throw new InvalidOperationException("Texture2D.height cannot be set; create a new texture instead."); }
        }

        void Allocate(int w, int h)
        {
            widthValue = Math.Max(0, w);
            heightValue = Math.Max(0, h);
            pixels = new Color[widthValue * heightValue];
        }

        // Coordinates outside the texture repeat, as with Unity's default wrap mode.
        public Color GetPixel(int x, int y)
        {
            if (widthValue == 0 || heightValue == 0)
            {
                return Color.clear;
            }
            x = ((x % widthValue) + widthValue) % widthValue;
            y = ((y % heightValue) + heightValue) % heightValue;
            return pixels[y * widthValue + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < widthValue && y < heightValue)
            {
                pixels[y * widthValue + x] = color;
            }
        }

        public Color[] GetPixels()
        {
            return GetPixels(0);
        }

        // Level 0 is the texture itself; each further mip level halves it, each pixel the average of the pixels it covers.
        public Color[] GetPixels(int miplevel)
        {
            if (miplevel <= 0)
            {
                return (Color[])pixels.Clone();
            }
            int factor = 1 << Math.Min(miplevel, 30);
            int w = Math.Max(1, widthValue / factor);
            int h = Math.Max(1, heightValue / factor);
            var result = new Color[w * h];
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    float r = 0f, g = 0f, b = 0f, a = 0f;
                    int count = 0;
                    for (int sy = y * factor; sy < Math.Min(heightValue, (y + 1) * factor); sy++)
                    {
                        for (int sx = x * factor; sx < Math.Min(widthValue, (x + 1) * factor); sx++)
                        {
                            Color c = pixels[sy * widthValue + sx];
                            r += c.r;
                            g += c.g;
                            b += c.b;
                            a += c.a;
                            count++;
                        }
                    }
                    result[y * w + x] = count == 0 ? Color.clear : new Color(r / count, g / count, b / count, a / count);
                }
            }
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < pixels.Length)
            {
                throw new ArgumentException("Texture2D.SetPixels: the array must hold width * height colors.");
            }
            Array.Copy(colors, pixels, pixels.Length);
        }

        // Takes the new size; the pixels are cleared, as Unity leaves them undefined.
        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        /// <summary>
        /// This does nothing. Pixels set earlier are seen by GetPixels and EncodeToPNG at once, and
        /// mip levels are worked out on each read. Unity uploads the pixels here and rebuilds the
        /// mip levels when updateMipmaps is true. After makeNoLongerReadable is true, Unity no
        /// longer lets the pixels be read back.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        // Nothing is ever drawn on screen, so there is nothing to read back: the pixels stay as they are.
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public byte[] EncodeToPNG()
        {
            return Png.Encode(widthValue, heightValue, pixels);
        }

        // Reads a PNG (8-bit, not interlaced) and takes its size and pixels; anything else is refused and leaves the texture as it was.
        public bool LoadImage(byte[] data)
        {
            if (!Png.TryDecode(data, out int w, out int h, out Color[] decoded))
            {
                return false;
            }
            widthValue = w;
            heightValue = h;
            pixels = decoded;
            return true;
        }

        internal override Object CloneObject()
        {
            var copy = (Texture2D)base.CloneObject();
            copy.pixels = (Color[])pixels.Clone();
            return copy;
        }
    }

    // PNG writing (RGBA, 8 bits) and reading (grey, grey+alpha, RGB and RGBA, 8 bits). Unity's row 0 is the bottom one, PNG's the top one.
    static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static readonly uint[] CrcTable = MakeCrcTable();

        internal static byte[] Encode(int width, int height, Color[] pixels)
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    raw.WriteByte(ToByte(c.r));
                    raw.WriteByte(ToByte(c.g));
                    raw.WriteByte(ToByte(c.b));
                    raw.WriteByte(ToByte(c.a));
                }
            }
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                raw.Position = 0;
                raw.CopyTo(zlib);
            }
            var output = new MemoryStream();
            output.Write(Signature, 0, Signature.Length);
            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(output, "IHDR", header);
            WriteChunk(output, "IDAT", compressed.ToArray());
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        internal static bool TryDecode(byte[] data, out int width, out int height, out Color[] pixels)
        {
            width = height = 0;
            pixels = null;
            if (data == null || data.Length < 8)
            {
                return false;
            }
            for (int i = 0; i < Signature.Length; i++)
            {
                if (data[i] != Signature[i])
                {
                    return false;
                }
            }
            int colorType = -1;
            var idat = new MemoryStream();
            int position = 8;
            while (position + 8 <= data.Length)
            {
                int length = (int)ReadBigEndian(data, position);
                string type = System.Text.Encoding.ASCII.GetString(data, position + 4, 4);
                int start = position + 8;
                if (length < 0 || start + length > data.Length)
                {
                    return false;
                }
                if (type == "IHDR")
                {
                    width = (int)ReadBigEndian(data, start);
                    height = (int)ReadBigEndian(data, start + 4);
                    int bitDepth = data[start + 8];
                    colorType = data[start + 9];
                    int interlace = data[start + 12];
                    if (bitDepth != 8 || interlace != 0 || (colorType != 0 && colorType != 2 && colorType != 4 && colorType != 6))
                    {
                        return false;
                    }
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, start, length);
                }
                else if (type == "IEND")
                {
                    break;
                }
                position = start + length + 4;
            }
            if (colorType < 0 || width <= 0 || height <= 0)
            {
                return false;
            }
            int channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 4 ? 2 : 4;
            int stride = width * channels;
            var raw = new byte[(stride + 1) * height];
            try
            {
                idat.Position = 0;
                using (var zlib = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    int read = 0;
                    while (read < raw.Length)
                    {
                        int n = zlib.Read(raw, read, raw.Length - read);
                        if (n == 0)
                        {
                            return false;
                        }
                        read += n;
                    }
                }
            }
            catch (InvalidDataException)
            {
                return false;
            }
            var previous = new byte[stride];
            var current = new byte[stride];
            pixels = new Color[width * height];
            for (int row = 0; row < height; row++)
            {
                int filter = raw[row * (stride + 1)];
                Array.Copy(raw, row * (stride + 1) + 1, current, 0, stride);
                Unfilter(filter, current, previous, channels);
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    int p = x * channels;
                    float r, g, b, a = 1f;
                    if (channels <= 2)
                    {
                        r = g = b = current[p] / 255f;
                        if (channels == 2)
                        {
                            a = current[p + 1] / 255f;
                        }
                    }
                    else
                    {
                        r = current[p] / 255f;
                        g = current[p + 1] / 255f;
                        b = current[p + 2] / 255f;
                        if (channels == 4)
                        {
                            a = current[p + 3] / 255f;
                        }
                    }
                    pixels[y * width + x] = new Color(r, g, b, a);
                }
                byte[] swap = previous;
                previous = current;
                current = swap;
            }
            return true;
        }

        static void Unfilter(int filter, byte[] line, byte[] previous, int bpp)
        {
            for (int i = 0; i < line.Length; i++)
            {
                int left = i >= bpp ? line[i - bpp] : 0;
                int up = previous[i];
                int upLeft = i >= bpp ? previous[i - bpp] : 0;
                int add;
                switch (filter)
                {
                    case 1:
                        add = left;
                        break;
                    case 2:
                        add = up;
                        break;
                    case 3:
                        add = (left + up) / 2;
                        break;
                    case 4:
                        int estimate = left + up - upLeft;
                        int dl = Math.Abs(estimate - left), du = Math.Abs(estimate - up), dul = Math.Abs(estimate - upLeft);
                        add = dl <= du && dl <= dul ? left : du <= dul ? up : upLeft;
                        break;
                    default:
                        add = 0;
                        break;
                }
                line[i] = (byte)(line[i] + add);
            }
        }

        static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
        }

        static void WriteChunk(Stream output, string type, byte[] content)
        {
            var lengthBytes = new byte[4];
            WriteBigEndian(lengthBytes, 0, (uint)content.Length);
            output.Write(lengthBytes, 0, 4);
            byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
            output.Write(typeBytes, 0, 4);
            output.Write(content, 0, content.Length);
            uint crc = 0xFFFFFFFFu;
            crc = UpdateCrc(crc, typeBytes);
            crc = UpdateCrc(crc, content);
            var crcBytes = new byte[4];
            WriteBigEndian(crcBytes, 0, crc ^ 0xFFFFFFFFu);
            output.Write(crcBytes, 0, 4);
        }

        static uint UpdateCrc(uint crc, byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                crc = CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }

        static uint[] MakeCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }

        static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static uint ReadBigEndian(byte[] buffer, int offset)
        {
            return (uint)(buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
        }
    }
}
