namespace Siemens.Welrator.Hmi.Utah.GraphX
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Globalization;
    using System.Resources;

    // Reference files
    using Siemens.Welrator.Hmi.Utah.GraphX.Render;
    using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace;

    /// <summary>
    /// Converts the Default TypeConverter of the TrendView's ButtonElements to a string
    /// </summary>
    public class TrendViewButtonBarElementsTypeConverter : TypeConverter
    {
        /// <summary>
        /// ButtonBarStyle value for which the chosen buttons are listed one by one; for any other
        /// style the text is the resource string for "None".
        /// </summary>
        private const short FW_BUTTON_ELEMENTS = 32;

        #region ITypeConverter

        /// <summary>
        /// CanConvertTo
        /// </summary>
        /// <param name="context">The format context</param>
        /// <param name="destinationType">The type to which to convert the value</param>
        /// <returns>true</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }
        #endregion
        #region ctor
        /// <summary>
        /// ctor
        /// </summary>
        public TrendViewButtonBarElementsTypeConverter()
        {
        }
        #endregion
        #region ITypeConverter
        /// <summary>
        /// Converts the given value object to the specified type,
        /// using the specified context and culture information
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context</param>
        /// <param name="culture">The CultureInfo to use as the current culture</param>
        /// <param name="value">The Object to convert</param>
        /// <param name="destinationType">The Type to convert the value parameter to</param>
        /// <returns>Converted value</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
            object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) &&
                (value != null) && (value is IList))
            {
                ResourceManager rm = new ResourceManager(typeof(ButtonListControl));
                ButtonInfos btnInfo = new ButtonInfos(rm);

                string bstr = string.Empty;
                // The style is read by name from the instance, so an instance without property
                // access always shows "None".
                if(context != null && context.Instance is Siemens.Welrator.Hmi.Utah.Common.Base.IPropertyAccess)
                {
                    short style = (short)((Siemens.Welrator.Hmi.Utah.Common.Base.IPropertyAccess)context.Instance)["ButtonBarStyle"];
                    if (FW_BUTTON_ELEMENTS == style)
                    {
                        // This cast assumes the list is a short array; any other IList type throws
                        // here.
                        short[] bArray = (short[])value;
                        short elem = 0;
                        // An empty array falls through to the "None" text rather than returning an
                        // empty string.
                        if (bArray.Length > 0)
                        {
                            for (int i = 0; i < bArray.Length; i++)
                            {
                                if (i > 0)
                                    bstr += ", ";

                                // A button whose text cannot be found is listed by its number, so
                                // one bad entry does not lose the whole list; out-of-memory is
                                // still rethrown.
                                try
                                {
                                    elem = bArray[i];
                                    bstr += btnInfo.LocalizedText(elem);
                                }
                                catch (Exception e)
                                {
                                    if (e is OutOfMemoryException)
                                        throw;

                                    bstr += elem.ToString();
                                }
                            }
                            return bstr;
                        }
                    }
                }

                if (rm != null)
                {
                    try
                    {
                        // If the resource lookup fails, the literal "None" is used; out-of-memory
                        // is still rethrown.
                        bstr = rm.GetString("None");
                    }
                    catch (Exception e)
                    {
                        if (e is OutOfMemoryException)
                            throw;

                        bstr = "None";
                    }
                }
                else
                {
                    bstr = "None";
                }
                return bstr;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion
    }
}
