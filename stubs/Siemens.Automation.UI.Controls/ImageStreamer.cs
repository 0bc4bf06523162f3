// Stands in for the host framework's Siemens.Automation.UI.Controls class ImageStreamer, as the PLC languages name it: an
// image written as text (Base64 of its PNG form) for the accessibility value of an icon.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Siemens.Automation.UI.Controls
{
    public static class ImageStreamer
    {
        /// <summary>The icon drawn at the given size, as Base64 of its PNG form.</summary>
        public static string ConvertImageToBase64Stream(Icon icon, int width, int height)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (MemoryStream stream = new MemoryStream())
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.DrawIcon(icon, new Rectangle(0, 0, width, height));
                }
                bitmap.Save(stream, ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }
    }
}
