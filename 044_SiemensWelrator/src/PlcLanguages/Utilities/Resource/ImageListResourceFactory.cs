/*
 * Turns one image of an ImageList resource, picked by assembly path, resource name and index, into
 * an ImageResource, and reuses an ImageResource already registered under the same id. The id joins
 * this type's full name, the ImageListResource's string form and the index. A ConditionalWeakTable
 * ties each created ImageResource to its ImageListResource, which keeps the list resource alive
 * for as long as the image resource lives.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Utilities.Resource
{
    [ScriptSupport(Availability = ScriptSupportUsage.Disabled)]
    public static class ImageListResourceFactory
    {
        private readonly static ConditionalWeakTable<ImageResource, ImageListResource> s_ImageListResourceReferences =
            new ConditionalWeakTable<ImageResource, ImageListResource>();

        public static ImageResource Create(string assemblyPath, string resourceName, int index)
        {
            ImageListResource imageListResource = ImageListResource.Create(assemblyPath, resourceName);
            // A missing or invalid list resource yields null.
            if (imageListResource == null || !imageListResource.IsValid)
            {
                return null;
            }

            string id = $"{typeof(ImageListResourceFactory).FullName}:{imageListResource}#{index}";
            ImageResource imageResource = ImageResource.GetImageResource(id);
            if (imageResource != null)
            {
                return imageResource;
            }

            return GetImageResource(imageListResource, index, id);
        }

        private static ImageResource GetImageResource(ImageListResource imageListResource, int index, string id)
        {
            ImageList imageList = imageListResource.ImageList;
            // An index outside the list, negative ones included, returns null.
            if (index < 0 || index >= imageList.Images.Count)
            {
                return null;
            }

            // The indexed Image is disposed after copying, while the new Bitmap owned by the
            // ImageResource keeps the pixels.
            using (Image image = imageList.Images[index])
            {
                ImageResource imageResource = new ImageResource(
                    new Bitmap[]
                    {
                        new Bitmap(image)
                    }, id);

                s_ImageListResourceReferences.Add(imageResource, imageListResource);
                return imageResource;
            }
        }
    }
}
