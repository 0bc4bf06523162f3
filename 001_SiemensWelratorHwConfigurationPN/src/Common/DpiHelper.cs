/*
 * Scales a module bitmap to device size when DPI awareness is on, and otherwise returns the image
 * unchanged.
 */
using System;
using System.Drawing;
using Siemens.Automation.UI.Dpi;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    internal static class DpiHelper
    {
        internal static Image ScaleImageToCorrectDpi(Image image)
        {
            // Only works for bitmaps (which images of modules are)
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            // A null image or a non-Bitmap image throws here rather than returning something.
            if (!(image is Bitmap bitmap))
            {
                throw new ArgumentException("Argument cannot be converted to Bitmap", "image");
            }

            if (DpiAwarenessHelper.IsDpiAwarenessEnabled)
            {
                return DpiAwarenessHelper.ScaleBitmapToSize(bitmap,
                    DpiAwarenessHelper.LogicalToDeviceSize(new Size(bitmap.Width, bitmap.Height),
                        ZoomMode.FromLogic));
            }

            // With DPI awareness off, the caller gets back the same instance it passed in, not a
            // copy.
            return image;
        }
    }
}
