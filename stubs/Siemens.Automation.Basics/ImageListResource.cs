// Stands in for the host framework's Siemens.Automation.Basics class ImageListResource: an image list kept as a
// resource of an assembly. Here the resource is read as a bitmap strip of square images (as high as the strip),
// which become the list's images; a missing assembly or resource gives an invalid list.
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Siemens.Automation.Basics
{
    public class ImageListResource
    {
        private readonly string m_AssemblyPath;
        private readonly string m_ResourceName;

        private ImageListResource(string assemblyPath, string resourceName, ImageList imageList)
        {
            m_AssemblyPath = assemblyPath;
            m_ResourceName = resourceName;
            ImageList = imageList;
        }

        public ImageList ImageList { get; }

        public bool IsValid => ImageList != null;

        public static ImageListResource Create(string assemblyPath, string resourceName)
        {
            return new ImageListResource(assemblyPath, resourceName, Load(assemblyPath, resourceName));
        }

        public override string ToString()
        {
            return m_AssemblyPath + ":" + m_ResourceName;
        }

        private static ImageList Load(string assemblyPath, string resourceName)
        {
            if (string.IsNullOrEmpty(assemblyPath) || string.IsNullOrEmpty(resourceName) || !File.Exists(assemblyPath))
            {
                return null;
            }

            using (Stream stream = Assembly.LoadFrom(assemblyPath).GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return null;
                }

                using (var strip = new Bitmap(stream))
                {
                    int size = strip.Height;
                    var imageList = new ImageList { ImageSize = new Size(size, size) };
                    for (int x = 0; x + size <= strip.Width; x += size)
                    {
                        imageList.Images.Add(strip.Clone(new Rectangle(x, 0, size, size), strip.PixelFormat));
                    }

                    return imageList;
                }
            }
        }
    }
}
