/*
 * Fills a ComboBox with items and matching images, reusing image-list entries for repeated images.
 * EnableResourceCaching checks the box and its ImageList, creates an ImageListHelper for that list
 * and hands back this helper through the out parameter. The returned IDisposable wraps the
 * helper's own disposable, which empties its image lookup. AddItem and AddSortedRange belong
 * between creation and disposal; each adds the item first and then links it to the image index the
 * helper returns.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.PlcLanguages.Utilities.Resource
{
    [Celsius(Generation = 7, Description = ".")]
    public class ComboBoxHelper
    {
        private readonly ComboBox m_ComboBox;

        private readonly ImageListHelper m_ImageListHelper;

        private ComboBoxHelper(ComboBox comboBox, ImageListHelper imageListHelper)
        {
            m_ComboBox = comboBox;
            m_ImageListHelper = imageListHelper;
        }

        public static IDisposable EnableResourceCaching(ComboBox comboBox, out ComboBoxHelper instance)
        {
            if (comboBox == null)
            {
                throw new ArgumentNullException(nameof(comboBox));
            }

            if (comboBox.ImageList == null)
            {
                throw new ArgumentException("ImageList of ComboBox must not be null.", nameof(comboBox));
            }

            IDisposable disposable = ImageListHelper.EnableCaching(comboBox.ImageList, out ImageListHelper imageListHelper);
            instance = new ComboBoxHelper(comboBox, imageListHelper);
            return OnDispose.Dispose(new IDisposable[] { disposable });
        }

        public void AddItem(object item, ImageResource image)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            if (image == null)
            {
                throw new ArgumentNullException(nameof(image));
            }

            int index = m_ComboBox.Items.Add(item);
            int imageIndex = m_ImageListHelper.AddImage(image);
            // An invalid image gives index -1, so the item stays in the list without an image.
            if (imageIndex >= 0)
            {
                m_ComboBox.AddImageToItem(imageIndex, index);
            }
        }

        public void AddSortedRange(TupleList<string, ImageResource> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            ((List<Tuple<string, ImageResource>>)items).Sort();
            // The list is sorted in place, which reorders the caller's list; the tuples order by
            // their string first. The casts require items to be a List of these tuples.
            foreach (Tuple<string, ImageResource> item in (List<Tuple<string, ImageResource>>)items)
            {
                int index = m_ComboBox.Items.Add(item.Item1);
                int imageIndex = m_ImageListHelper.AddImage(item.Item2);
                if (imageIndex >= 0)
                {
                    m_ComboBox.AddImageToItem(imageIndex, index);
                }
            }
        }
    }
}
