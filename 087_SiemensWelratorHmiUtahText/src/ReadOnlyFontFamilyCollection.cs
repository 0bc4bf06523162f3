/*
 * Copies the given font families into a read-only list and returns them by index, giving null
 * instead of throwing for an index past the end.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
    using System;
    using System.Collections;
    using System.Drawing;

    internal class ReadOnlyFontFamilyCollection : ReadOnlyCollectionBase
    {
        public ReadOnlyFontFamilyCollection(FontFamily[] fontFamilies)
        {
            foreach (FontFamily fontFamily in fontFamilies)
            {
                InnerList.Add(fontFamily);
            }
        }

        internal FontFamily? this[int index]
        {
            get
            {
                // A negative index makes InnerList throw; the exception is logged and the getter
                // also returns null.
                try
                {
                    if (InnerList.Count > index)
                    {
                        return InnerList[index] as FontFamily;
                    }
                }
                catch (SystemException excep)
                {
                    DeviceFontSettingDebug.LogException(this, excep);
                }
                return null;
            }
        }
    }
}
