/*
 * Hands out tag icon images by name and keeps each one in a static dictionary, so the resource for
 * a name is fetched once. ClearImageCache disposes the stored images and empties the dictionary,
 * after which the next request fetches them again. GetUdtTagIcon is the only method that fills the
 * cache.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    /// <summary>
    /// Maintains the images of tags in cache
    /// </summary>
    internal static class TagIconCache
    {
        #region Private Section

        /// <summary>
        /// Keyed by the icon name passed to GetUdtTagIcon; a value is null when the switch does not
        /// recognize that name.
        /// </summary>
        private static IDictionary<string, object> m_ImageCache = new Dictionary<string, object>();

        internal static object GetUdtTagIcon(string icon)
        {
            // A hit also returns cached null entries, so unknown names are not passed through the
            // switch again.
            if (m_ImageCache.TryGetValue(icon, out var icon1))
            {
                return icon1;
            }

            // The result is stored even when null; Add meets no existing key here because
            // TryGetValue has just missed it.
            var icon2 = GetUdtIcon(icon);
            m_ImageCache.Add(icon, icon2);
            return icon2;
        }

        private static object GetUdtIcon(string icon)
        {
            object image = null;
            // Twelve names are recognized, compared case-sensitively; any other name leaves image
            // null. Some keys drop the resource prefix, while the IECPL keys repeat the full
            // resource name.
            switch (icon)
            {
                case "ArrayCoversFirstByteInWord":
                    {
                        image = TagWindowResources.ICO_HWCN_ArrayCoversFirstByteInWord;
                        break;
                    }

                case "ArrayCoversFullyWord":
                    {
                        image = TagWindowResources.ICO_HWCN_ArrayCoversFullyWord;
                        break;
                    }

                case "ArrayCoversPartiallyWordFoot":
                    {
                        image = TagWindowResources.ICO_HWCN_ArrayCoversPartiallyWordFoot;
                        break;
                    }

                case "ArrayCoversPartiallyWordHead":
                    {
                        image = TagWindowResources.ICO_HWCN_ArrayCoversPartiallyWordHead;
                        break;
                    }

                case "ArrayCoversSecondByteInWord":
                    {
                        image = TagWindowResources.ICO_HWCN_ArrayCoversSecondByteInWord;
                        break;
                    }

                case "FullyOccupiedTag":
                    {
                        image = TagWindowResources.ICO_HWCN_FullyOccupiedTag;
                        break;
                    }

                case "ICO_IECPL_AListBitInChannel":
                    {
                        image = TagWindowResources.ICO_IECPL_AListBitInChannel;
                        break;
                    }

                case "ICO_IECPL_AListByteFootSelectedUn":
                    {
                        image = TagWindowResources.ICO_IECPL_AListByteFootSelectedUn;
                        break;
                    }

                case "ICO_IECPL_AListByteHeadSelectedUn":
                    {
                        image = TagWindowResources.ICO_IECPL_AListByteHeadSelectedUn;
                        break;
                    }

                case "ICO_IECPL_AListByteInWordFoot":
                    {
                        image = TagWindowResources.ICO_IECPL_AListByteInWordFoot;
                        break;
                    }

                case "ICO_IECPL_AListByteInWordHead":
                    {
                        image = TagWindowResources.ICO_IECPL_AListByteInWordHead;
                        break;
                    }

                case "MiddleOfTag":
                    {
                        image = TagWindowResources.ICO_HWCN_MiddleOfTag;
                        break;
                    }
            }

            return image;
        }

        internal static void ClearImageCache()
        {
            // Images that implement IDisposable are disposed before their entries are removed, so
            // an icon handed out earlier should not be used after clearing.
            foreach (var image in m_ImageCache)
            {
                if (image.Value is IDisposable)
                {
                    (image.Value as IDisposable).Dispose();
                }
            }

            m_ImageCache.Clear();
        }
             #endregion
    }
}
