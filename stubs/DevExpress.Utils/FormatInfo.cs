// Stands in for the DevExpress control library (no registry serves it): the display or edit format of a
// value.
using System;
namespace DevExpress.Utils
{
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }

        public string FormatString { get; set; } = "";

        // The value in this format; a value that is not formattable is shown as is.
        public string GetDisplayText(object value)
        {
            if (value == null)
            {
                return "";
            }
            IFormattable formattable = value as IFormattable;
            if (FormatType == FormatType.None || FormatString.Length == 0 || formattable == null)
            {
                return value.ToString();
            }
            return formattable.ToString(FormatString, null);
        }
    }
}
