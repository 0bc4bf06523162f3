using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid
{
    /// <summary>
    /// Image cach for the protection grid.
    /// </summary>
    internal static class ProtectionGridIconCache
    {
        /// <summary>
        /// Not synchronized, so it is meant to be used from a single thread, such as the UI thread.
        /// Icons are shared and disposed only by ClearImageCache.
        /// </summary>
        private static IDictionary<string, Icon> m_ImageCache = new Dictionary<string, Icon>();

        /// <summary>
        /// Gets the icon for the given key/id.
        /// The icon is loaded and cached on first call or from the  cache on subsequent calls.
        /// </summary>
        /// <param name="icon">icon id or key.</param>
        /// <returns>icon object.</returns>
        internal static Icon GetIcon(string icon)
        {
            // try to get from dictionary
            if (m_ImageCache.TryGetValue(icon, out Icon ret))
            {
                return ret;
            }

            // load
            Icon loadedIon = GetIconFromCache(icon);

            // add to dictionary
            m_ImageCache.Add(icon, loadedIon);
            return loadedIon;
        }

        private static Icon GetIconFromCache(string icon)
        {
            Icon ret = null;

            switch (icon)
            {
                case "ICO_HWCN_ProtectionLevelCheck":
                    ret = Resources.DialogResource.ICO_HWCN_ProtectionLevelCheck;
                    break;
                case "ICO_HWCN_StatusFailsafe":
                    ret = Resources.DialogResource.ICO_HWCN_StatusFailsafe;
                    break;
                case "ICO_PE_CompareEmpty":
                    ret = Resources.DialogResource.ICO_PE_CompareEmpty;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Clears the cache. Clients have to be sure that images of cached icons are not used in GUI.
        /// </summary>
        internal static void ClearImageCache()
        {
            // Disposes the cached icons before clearing, so any control still holding one is left
            // with a disposed handle.
            IEnumerator cacheEnum = m_ImageCache.GetEnumerator();
            while (cacheEnum.MoveNext())
            {
                ((KeyValuePair<string, Icon>)cacheEnum.Current).Value?.Dispose();
            }
            m_ImageCache.Clear();
        }
    }
}
