using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;

namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// Converts the enumeration FailsafeBlockUsedAndCompiledState to a Displayable String.
    /// </summary>
    public class UsedAndCompiledConverter : TypeConverter
    {
        /// <summary>
        /// Converts the object to the given destination type.
        /// </summary>
        /// <param name="context">Format context.</param>
        /// <param name="destinationType">The type the Object should be converted to.</param>
        /// <returns>Returns true if the destinationType is supported.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(MultiLanguageString) || destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the specified value to the given type.
        /// </summary>
        /// <param name="context">Format context</param>
        /// <param name="culture">Culture to be used.</param>
        /// <param name="value">Value that should be converted.</param>
        /// <param name="destinationType">Type the value should be converted to.</param>
        /// <returns>Converted Object.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            MultiLanguageString convertedValue = null;
            // A null value returns null for every destination type instead of throwing.
            if (value != null)
            {
                if (value is FailsafeBlockUsedAndCompiledState)
                {
                    switch ((FailsafeBlockUsedAndCompiledState)value)
                    {
                        case FailsafeBlockUsedAndCompiledState.NotUsedAndCompiled:
                            convertedValue = new MultiLanguageString("MsgNotUsedAndCompiled", typeof(FProgramResources));
                            break;
                        case FailsafeBlockUsedAndCompiledState.NotUsedButFAttribut:
                            convertedValue = new MultiLanguageString("MsgNotUsedButFAttribut", typeof(FProgramResources));
                            break;
                        case FailsafeBlockUsedAndCompiledState.OutOfDate:
                            convertedValue = new MultiLanguageString("MsgOutOfDate", typeof(FProgramResources));
                            break;
                        case FailsafeBlockUsedAndCompiledState.Unknown:
                            convertedValue = new MultiLanguageString("MsgUnknown", typeof(FProgramResources));
                            break;
                        case FailsafeBlockUsedAndCompiledState.UsedAndCompiled:
                            convertedValue = new MultiLanguageString("MsgUsedAndCompiled", typeof(FProgramResources));
                            break;
                        default:
                            // A FailsafeBlockUsedAndCompiledState member without a case here
                            // throws, so each new member needs its own resource key.
                            throw new ArgumentException("This FailsafeBlockUsedAndCompiledState is unknown.");
                    }
                }

                // Only the literal string "..." is passed through as display text; any other
                // string leaves convertedValue null.
                if(value is string && value.ToString().Equals("..."))
                {
                    convertedValue = new MultiLanguageString(value.ToString());
                }

                // A string target gets the localized text through ToString(); every other target
                // receives the MultiLanguageString.
                if (destinationType == typeof(string))
                {
                    return convertedValue.ToString();
                }
            }

            return convertedValue;
        }
    }
}
