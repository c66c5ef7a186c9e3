// Adapter for the barcode library (NuGet ZXing.Net): the engine-flavoured BarcodeWriter/BarcodeReader over Color32[] pixels.
using System;
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
    /// <summary>Writes a code as Color32 pixels (black modules on white), rows bottom-up as in the engine's textures.</summary>
    public class BarcodeWriter : BarcodeWriter<Color32[]>
    {
        public BarcodeWriter()
        {
            Renderer = new Color32Renderer();
        }
    }

    /// <summary>Decodes Color32 pixels in the engine's bottom-up row order.</summary>
    public class BarcodeReader : BarcodeReaderGeneric
    {
        public Result Decode(Color32[] pixels, int width, int height)
        {
            if (pixels == null || width <= 0 || height <= 0 || pixels.Length < width * height)
            {
                return null;
            }
            byte[] gray = new byte[width * height];
            for (int y = 0; y < height; y++)
            {
                int source = (height - 1 - y) * width;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[source + x];
                    gray[y * width + x] = (byte)((c.r * 299 + c.g * 587 + c.b * 114) / 1000);
                }
            }
            return Decode(new RGBLuminanceSource(gray, width, height, RGBLuminanceSource.BitmapFormat.Gray8));
        }
    }

    internal sealed class Color32Renderer : IBarcodeRenderer<Color32[]>
    {
        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content)
        {
            return Render(matrix, format, content, null);
        }

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            int width = matrix.Width;
            int height = matrix.Height;
            // The colours are fixed to black and white here; ZXing.Net's Color32Renderer takes
            // them from its Foreground and Background properties.
            Color32 black = new Color32(0, 0, 0, 255);
            Color32 white = new Color32(255, 255, 255, 255);
            Color32[] pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int row = (height - 1 - y) * width;
                for (int x = 0; x < width; x++)
                {
                    pixels[row + x] = matrix[x, y] ? black : white;
                }
            }
            return pixels;
        }
    }
}
