/*
 * String converter for auto-completion entries that reports string as a supported target and turns
 * an ISolution into its Value text, handing every other conversion to StringConverter.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal class SolutionTypeConverter : StringConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Values that are not solutions, and targets other than string, fall through to the
            // base StringConverter conversion.
            if (destinationType == typeof(string) && value is ISolution)
                return (value as ISolution).Value;

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
