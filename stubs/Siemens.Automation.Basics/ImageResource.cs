// Stands in for the host framework's Siemens.Automation.Basics.ImageResource: an image, given as such or named by
// the resources (a resource class, or an assembly and its resource set) it is read from when first asked for;
// one made of pictures under an id is kept, and asked for again, by that id. The host framework's own icon library (its
// basics assembly's icon resource set, as callers name it) is not here: its icons are plain blank images (16x16).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Resources;

namespace Siemens.Automation.Basics
{
    public class ImageResource
    {
        private static readonly Dictionary<string, ImageResource> s_ById = new Dictionary<string, ImageResource>();
        private Image m_Image;
        private bool m_Loaded;
        private readonly Func<ResourceManager> m_ResourceManager;
        private readonly string m_IconIdOrFilename;

        public ImageResource()
        {
            m_Loaded = true;
        }

        public ImageResource(Image image)
        {
            m_Image = image;
            m_Loaded = true;
        }

        /// <summary>The pictures (the first is the image), kept under the id.</summary>
        public ImageResource(Image[] images, string id)
            : this(images != null && images.Length > 0 ? images[0] : null)
        {
            Register(id);
        }

        /// <summary>The icon's picture, kept under the id.</summary>
        public ImageResource(Icon icon, string id)
            : this(icon?.ToBitmap())
        {
            Register(id);
        }

        /// <summary>The image resource kept under the id; null when there is none.</summary>
        public static ImageResource GetImageResource(string id)
        {
            lock (s_ById)
            {
                return id != null && s_ById.TryGetValue(id, out ImageResource imageResource) ? imageResource : null;
            }
        }

        private void Register(string id)
        {
            if (id == null)
                return;
            lock (s_ById)
            {
                s_ById[id] = this;
            }
        }

        /// <summary>The icon, as an image.</summary>
        public ImageResource(Icon icon)
            : this(icon?.ToBitmap())
        {
        }

        /// <summary>The image of that name in the resources of the resource class.</summary>
        public ImageResource(Type resourceType, string iconIdOrFilename)
        {
            m_ResourceManager = () => new ResourceManager(resourceType);
            m_IconIdOrFilename = iconIdOrFilename;
        }

        /// <summary>The image of that name in the resource set of the (loaded) assembly of that file name.</summary>
        public ImageResource(string assemblyName, string resourceName, string iconIdOrFilename)
        {
            if (string.Equals(assemblyName, "Siemens.Automation.Basics.dll", StringComparison.OrdinalIgnoreCase) && resourceName == "Siemens.Automation.Basics.Icons")
            {
                m_Image = new Bitmap(16, 16);
                m_Loaded = true;
                return;
            }
            m_ResourceManager = () =>
            {
                var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic &&
                    string.Equals(System.IO.Path.GetFileName(a.Location), assemblyName, StringComparison.OrdinalIgnoreCase));
                return assembly == null ? null : new ResourceManager(resourceName, assembly);
            };
            m_IconIdOrFilename = iconIdOrFilename;
        }

        /// <summary>The image of that name in the resource set of the assembly.</summary>
        public ImageResource(System.Reflection.Assembly assembly, string resourceName, string iconIdOrFilename)
        {
            m_ResourceManager = () => new ResourceManager(resourceName, assembly);
            m_IconIdOrFilename = iconIdOrFilename;
        }

        public bool IsValid => Image != null;

        /// <summary>The image; null when the resources have none of that name.</summary>
        public Image Image
        {
            get
            {
                if (!m_Loaded)
                {
                    m_Loaded = true;
                    m_Image = Load();
                }
                return m_Image;
            }
            set
            {
                m_Image = value;
                m_Loaded = true;
            }
        }

        /// <summary>The image as an icon, drawn at the size when one is given; null when there is none. One method with the size
        /// optional, so that the method group still converts to a delegate where callers hand it on.</summary>
        public Icon Icon(Size size = default(Size)) => (size.IsEmpty ? Image : Bitmap(size)) is Bitmap bitmap ? System.Drawing.Icon.FromHandle(bitmap.GetHicon()) : null;

        /// <summary>The image as a bitmap; null when there is none.</summary>
        public Bitmap Bitmap() => Image as Bitmap ?? (Image == null ? null : new Bitmap(Image));

        /// <summary>The image drawn at the size, as a bitmap; null when there is none.</summary>
        public Bitmap Bitmap(Size size) => Image == null ? null : new Bitmap(Image, size);

        private Image Load()
        {
            try
            {
                object resource = m_ResourceManager?.Invoke()?.GetObject(m_IconIdOrFilename);
                return resource is Icon icon ? icon.ToBitmap() : resource as Image;
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
