// Part of the engine stand-in: reads PNG files into pixels for Texture2D (the engine's image import).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Decodes 8-bit, non-interlaced PNG images (grey, RGB, palette, grey+alpha, RGBA) into bottom-up pixel rows.
    /// </summary>
    internal static class PngReader
    {
        internal static Color32[] Read(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (data.Length < 33 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G') return null;
            int bitDepth = 0;
            int colorType = 0;
            int interlace = 0;
            byte[] palette = null;
            byte[] alphaTable = null;
            MemoryStream idat = new MemoryStream();
            int pos = 8;
            while (pos + 8 <= data.Length)
            {
                int len = (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                int body = pos + 8;
                if (len < 0 || body + len > data.Length) break;
                if (type == "IHDR")
                {
                    width = (data[body] << 24) | (data[body + 1] << 16) | (data[body + 2] << 8) | data[body + 3];
                    height = (data[body + 4] << 24) | (data[body + 5] << 16) | (data[body + 6] << 8) | data[body + 7];
                    bitDepth = data[body + 8];
                    colorType = data[body + 9];
                    interlace = data[body + 12];
                }
                else if (type == "PLTE")
                {
                    palette = new byte[len];
                    Array.Copy(data, body, palette, 0, len);
                }
                else if (type == "tRNS")
                {
                    alphaTable = new byte[len];
                    Array.Copy(data, body, alphaTable, 0, len);
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, body, len);
                }
                else if (type == "IEND")
                {
                    break;
                }
                pos = body + len + 4;
            }
            // This stub gives null for any bit depth other than 8 and for interlaced images, so
            // 16-bit and interlaced PNGs fail here. The engine's own image import reads both.
            if (bitDepth != 8 || interlace != 0 || width <= 0 || height <= 0) return null;
            int channels;
            switch (colorType)
            {
                case 0: channels = 1; break;
                case 2: channels = 3; break;
                case 3: channels = 1; break;
                case 4: channels = 2; break;
                case 6: channels = 4; break;
                default: return null;
            }
            int stride = width * channels;
            byte[] raw = new byte[(stride + 1) * height];
            idat.Position = 0;
            using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
            {
                int read = 0;
                while (read < raw.Length)
                {
                    int n = z.Read(raw, read, raw.Length - read);
                    if (n <= 0) return null;
                    read += n;
                }
            }
            byte[] prev = new byte[stride];
            byte[] cur = new byte[stride];
            Color32[] pixels = new Color32[width * height];
            for (int row = 0; row < height; row++)
            {
                int filter = raw[row * (stride + 1)];
                Array.Copy(raw, row * (stride + 1) + 1, cur, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? cur[i - channels] : 0;
                    int b = prev[i];
                    int c = i >= channels ? prev[i - channels] : 0;
                    int add;
                    switch (filter)
                    {
                        case 1: add = a; break;
                        case 2: add = b; break;
                        case 3: add = (a + b) / 2; break;
                        case 4:
                            int p = a + b - c;
                            int pa = Math.Abs(p - a);
                            int pb = Math.Abs(p - b);
                            int pc = Math.Abs(p - c);
                            add = pa <= pb && pa <= pc ? a : (pb <= pc ? b : c);
                            break;
                        default: add = 0; break;
                    }
                    cur[i] = (byte)(cur[i] + add);
                }
                int outRow = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    int o = x * channels;
                    Color32 px;
                    switch (colorType)
                    {
                        case 0: px = new Color32(cur[o], cur[o], cur[o], 255); break;
                        case 2: px = new Color32(cur[o], cur[o + 1], cur[o + 2], 255); break;
                        case 3:
                            int idx = cur[o];
                            byte alpha = alphaTable != null && idx < alphaTable.Length ? alphaTable[idx] : (byte)255;
                            px = palette != null && idx * 3 + 2 < palette.Length ? new Color32(palette[idx * 3], palette[idx * 3 + 1], palette[idx * 3 + 2], alpha) : new Color32(0, 0, 0, 255);
                            break;
                        case 4: px = new Color32(cur[o], cur[o], cur[o], cur[o + 1]); break;
                        default: px = new Color32(cur[o], cur[o + 1], cur[o + 2], cur[o + 3]); break;
                    }
                    pixels[outRow * width + x] = px;
                }
                byte[] t = prev;
                prev = cur;
                cur = t;
            }
            return pixels;
        }
    }
}
