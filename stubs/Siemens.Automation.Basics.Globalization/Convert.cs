// Stands in for the host framework's Siemens.Automation.Basics.Globalization class Convert, as the S7-1500 trace names it:
// conversions of values in the culture of the user interface.
using System.Globalization;

namespace Siemens.Automation.Basics.Globalization
{
    public static class Convert
    {
        public static long ToInt64(object value) => System.Convert.ToInt64(value, CultureInfo.CurrentUICulture);
    }
}
