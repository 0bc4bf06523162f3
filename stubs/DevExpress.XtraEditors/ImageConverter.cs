// Stands in for the DevExpress control library (no registry serves it): turns pictures to bytes and back,
// for editors whose value is stored as bytes.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
namespace DevExpress.XtraEditors
{
    public static class ImageConverter
    {
        public static byte[] ToByteArray(object value)
        {
            byte[] bytes = value as byte[];
            if (bytes != null) return bytes;
            Image image = value as Image;
            return image == null ? null : ToByteArray(image, image.RawFormat.Guid == ImageFormat.MemoryBmp.Guid ? ImageFormat.Png : image.RawFormat);
        }

        public static byte[] ToByteArray(Image image, ImageFormat format)
        {
            if (image == null) return null;
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, format ?? ImageFormat.Png);
                return stream.ToArray();
            }
        }

        // The picture in the bytes, or null when there are none or they hold no picture.
        public static Image FromByteArray(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return null;
            try
            {
                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    return new Bitmap(Image.FromStream(stream));
                }
            }
            catch (System.ArgumentException)
            {
                return null;
            }
        }
    }
}
