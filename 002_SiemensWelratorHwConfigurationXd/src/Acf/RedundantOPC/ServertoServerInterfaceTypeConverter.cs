/*
 * ConvertFrom returns the incoming value unchanged, ignoring context and culture, so nothing is
 * actually converted.
 */
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.RedundantOPC
{
    internal class ServertoServerInterfaceTypeConverter : TypeConverter
    {
        #region Overrides of TypeConverter

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return value;
        }

        #endregion
    }
}
