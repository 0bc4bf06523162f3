/*
 * Draws icons from bitmaps taken at one of the normalized sizes 16, 32 or 48, chosen from the
 * requested width by IconHelper.NormalizeIconSize. This instance caches each icon's ImageResource
 * under its handle string, reusing a globally registered ImageResource with that key when one
 * exists. DrawNormalizedIcon stretches the bitmap into a rectangle, while DrawScaledIcon draws it
 * at an offset with the scaled size. A null icon or a null Graphics draws nothing.
 */
using Siemens.Automation.Basics;
using System.Collections.Generic;
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.Utilities.UserInterface
{
    [Celsius(Generation = 4, Description = "This class allows the rendering of normalized icons, i.e., icons with a predefined size.")]
    public sealed class SizedIconRenderer
    {
        private readonly Dictionary<string, ImageResource> m_ImageResources = new Dictionary<string, ImageResource>();

        public void DrawNormalizedIcon(Graphics graphics, Icon icon, Rectangle rectangle, Size scaledSize)
        {
            if (icon == null)
            {
                return;
            }

            if (graphics == null)
            {
                return;
            }

            var bitmap = GetNormalizedBitmap(icon, scaledSize);
            // The bitmap is stretched to the rectangle: for scaledSize 24 a 32-pixel bitmap is
            // fetched and then drawn at the rectangle's size.
            graphics.DrawImage(bitmap, rectangle);
        }

        public void DrawScaledIcon(Graphics graphics, Icon icon, int xOffset, int yOffset, Size scaledSize)
        {
            if (icon == null)
            {
                return;
            }

            if (graphics == null)
            {
                return;
            }

            var bitmap = GetNormalizedBitmap(icon, scaledSize);
            graphics.DrawImage(bitmap, xOffset, yOffset, scaledSize.Width, scaledSize.Height);
        }

        private Bitmap GetNormalizedBitmap(Icon originalIcon, Size preferredSize)
        {
            if (originalIcon == null)
            {
                return null;
            }

            // The key is the native handle, so two Icon objects share a cache entry only when they
            // share a handle.
            string key = originalIcon.Handle.ToString();
            if (!m_ImageResources.TryGetValue(key, out ImageResource imageResource))
            {
                imageResource = ImageResource.GetImageResource(key) ?? new ImageResource(originalIcon, key);
                m_ImageResources.Add(key, imageResource);
            }

            // Only the width counts, so a preferred size of 24×30 yields a 32×32 bitmap.
            int normalizedSize = IconHelper.NormalizeIconSize(preferredSize.Width);
            return imageResource.Bitmap(new Size(normalizedSize, normalizedSize));
        }
    }
}
