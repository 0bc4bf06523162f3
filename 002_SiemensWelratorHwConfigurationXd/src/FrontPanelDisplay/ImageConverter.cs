using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.FrontPanelDisplay
{
    /// <summary>
    /// Converts the user's logo for the CPU display: sized to the display's logo area, stored as 8-bit pixels (one byte
    /// a pixel, 3 bits red, 3 bits green, 2 bits blue, row by row) and checked by a CRC-32 checksum.
    /// </summary>
    internal class ImageConverter
    {
        /// <summary>
        /// The image on a canvas of the logo area (white): stretched over the whole area, or scaled to fit with its
        /// proportions kept and centred.
        /// </summary>
        internal Bitmap GetTransformedImage(Image image, int maxWidth, int maxHeight, bool stretch)
        {
            var bitmap = new Bitmap(maxWidth, maxHeight);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                if (stretch)
                {
                    graphics.DrawImage(image, 0, 0, maxWidth, maxHeight);
                }
                else
                {
                    double scale = Math.Min((double)maxWidth / image.Width, (double)maxHeight / image.Height);
                    int width = Math.Max(1, (int)(image.Width * scale));
                    int height = Math.Max(1, (int)(image.Height * scale));
                    graphics.DrawImage(image, (maxWidth - width) / 2, (maxHeight - height) / 2, width, height);
                }
            }
            return bitmap;
        }

        /// <summary>Writes the pixels of the image to the stream, one byte a pixel (RGB 3-3-2), row by row.</summary>
        internal void SaveAs8BitImage(Image image, Stream stream)
        {
            using (var bitmap = new Bitmap(image))
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    for (int x = 0; x < bitmap.Width; x++)
                    {
                        Color color = bitmap.GetPixel(x, y);
                        stream.WriteByte((byte)((color.R & 0xE0) | ((color.G & 0xE0) >> 3) | (color.B >> 6)));
                    }
                }
            }
        }

        /// <summary>The image of 8-bit pixels (as <see cref="SaveAs8BitImage"/> writes them); null where there are too few.</summary>
        internal Image ConstructImageFromPixelBytes(byte[] pixels, int width, int height)
        {
            if (pixels == null || width <= 0 || height <= 0 || pixels.Length < width * height)
            {
                return null;
            }
            var bitmap = new Bitmap(width, height);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    byte pixel = pixels[y * width + x];
                    bitmap.SetPixel(x, y, Color.FromArgb((pixel >> 5) * 255 / 7, ((pixel >> 2) & 0x07) * 255 / 7, (pixel & 0x03) * 255 / 3));
                }
            }
            return bitmap;
        }

        /// <summary>The image of the bytes of an image file (e.g. the original logo kept as BMP).</summary>
        internal Image ConvertByteArrayToImage(byte[] imageBytes)
        {
            using (var stream = new MemoryStream(imageBytes))
            using (Image image = Image.FromStream(stream))
            {
                return new Bitmap(image);
            }
        }

        /// <summary>The CRC-32 (IEEE 802.3) of the bytes.</summary>
        internal uint GetImageCheckSum(byte[] imageBytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte value in imageBytes ?? new byte[0])
            {
                crc ^= value;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }
    }
}
