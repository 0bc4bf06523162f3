/*
 * Adds ImageResource icons to a WinForms ImageList and remembers which index each resource
 * received, so the same resource is added only once. EnableCaching creates the helper and returns
 * a disposable whose action clears the lookup; images already in the ImageList stay there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Utilities.Resource
{
    [Celsius(Generation = 7, Description = ".")]
    public class ImageListHelper
    {
        private readonly ImageList m_ImageList;

        private readonly IDictionary<ImageResource, int> m_ImageLookup = new Dictionary<ImageResource, int>();

        private ImageListHelper(ImageList imageList)
        {
            m_ImageList = imageList;
        }

        public static IDisposable EnableCaching(ImageList imageList, out ImageListHelper instance)
        {
            ImageListHelper imageListHelper = new ImageListHelper(imageList);
            instance = imageListHelper;
            return OnDispose.Invoke(delegate
            {
                imageListHelper.Clear();
            });
        }

        public int AddImage(ImageResource image)
        {
            if (image == null)
            {
                throw new ArgumentNullException(nameof(image));
            }

            // Invalid resources are never added and report -1, which callers treat as no image.
            if (!image.IsValid)
            {
                return -1;
            }

            if (!m_ImageLookup.TryGetValue(image, out int value))
            {
                // The icon is requested at the list's ImageSize, so the new entry matches the
                // list's dimensions.
                Icon icon = image.Icon(m_ImageList.ImageSize);
                value = AddToImageList(icon);
                m_ImageLookup.Add(image, value);
            }

            return value;
        }

        private int AddToImageList(Icon icon)
        {
            m_ImageList.Images.Add(icon);
            // The new image is appended, so its index is the count minus one: a list holding 3
            // images gives index 3.
            return m_ImageList.Images.Count - 1;
        }

        private void Clear()
        {
            m_ImageLookup.Clear();
        }
    }
}
