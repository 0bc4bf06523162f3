/*
 * Turns a SafetyModeState value into a localized MultiLanguageString, or into its string form, by
 * picking a resource key for each state from FProgramResources. CanConvertTo advertises these two
 * targets. ConvertTo chooses the key and then, for a string target, flattens the result with
 * ToString. The state NotCalledSinceRuntimegroupNotCalled also reads RuntimegroupList, so that
 * list has to be assigned before such a value is converted. Its count selects a singular or plural
 * message, and GetRuntimegroupNames supplies the joined group names as the message argument.
 */
using System.ComponentModel;
using System.Globalization;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Common.DefaultBlocknameService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;

namespace Siemens.Welrator.Safety.Core
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Converts the enumeration SafetyModeState to a Displayable String.
    /// </summary>
    public class SafetyModeConverter : TypeConverter
    {
        /// <summary>
        /// Gets or sets RuntimegroupList
        /// </summary>
        public List<int> RuntimegroupList { get; set; }

        /// <summary>
        /// Converts the object to the given destination type.
        /// </summary>
        /// <param name="context">Format context.</param>
        /// <param name="destinationType">The type the Object should be converted to.</param>
        /// <returns>Returns true if the destinationType is supported.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            // Both targets are accepted because ConvertTo can always derive the plain string from
            // the MultiLanguageString it builds.
            if (destinationType == typeof(MultiLanguageString) || destinationType == typeof(string))
            {
                return true;
            }

            // Any other target is decided by the standard TypeConverter rules.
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
            // A null value is rejected before any lookup takes place.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            MultiLanguageString convertedValue = null;
            // Only a SafetyModeState value selects a message here. Each listed state maps to
            // exactly one resource key.
            if (value is SafetyModeState)
            {
                switch ((SafetyModeState)value)
                {
                    case SafetyModeState.Active:
                        convertedValue = new MultiLanguageString("MsgStateActive", typeof(FProgramResources));
                        break;
                    case SafetyModeState.CpuStopped:
                        convertedValue = new MultiLanguageString("MsgStateCpuStopped", typeof(FProgramResources));
                        break;
                    case SafetyModeState.NotActive:
                        convertedValue = new MultiLanguageString("MsgStateNotActive", typeof(FProgramResources));
                        break;
                    case SafetyModeState.NotCalled:
                        convertedValue = new MultiLanguageString("MsgStateNotCalled", typeof(FProgramResources));
                        break;
                    case SafetyModeState.Unknown:
                        convertedValue = new MultiLanguageString("MsgStateUnknown", typeof(FProgramResources));
                        break;
                    case SafetyModeState.InDetermination:
                        convertedValue = new MultiLanguageString("MsgStateInDetermination", typeof(FProgramResources));
                        break;
                    case SafetyModeState.NoOnlineConnection:
                        convertedValue = new MultiLanguageString("MsgNoOnlineConnection", typeof(FProgramResources));
                        break;
                    case SafetyModeState.CpuInRunNoSafetyMode:
                        convertedValue = new MultiLanguageString("MsgStateCpuInRunNoSafetyMode", typeof(FProgramResources));
                        break;
                    case SafetyModeState.CpuInRunButNoLegitimationToAccessCpu:
                        convertedValue = new MultiLanguageString("MsgStateCpuInRunButNoLegitimaionToAccessCpu", typeof(FProgramResources));
                        break;
                    case SafetyModeState.ExecutionNotPossibleDueToMissingConfigurationData:
                        convertedValue = new MultiLanguageString("MsgStateExecutionNotPossible", typeof(FProgramResources));
                        break;
                    case SafetyModeState.NoActiveFPlc:
                        convertedValue = new MultiLanguageString("MsgStateNoActiveFPlc", typeof(FProgramResources));
                        break;
                    case SafetyModeState.NotCalledSinceRuntimegroupNotCalled:
                        // A list of exactly one runtime group takes the singular key; any other
                        // count takes the plural key. For example, {3} gives
                        // "MsgStateNotCalledRtgsOne" and {1, 4} gives "MsgStateNotCalledRtgsMore".
                        // Both keys receive the same joined names.
                        if (this.RuntimegroupList.Count == 1)
                        {
                            convertedValue = new MultiLanguageString("MsgStateNotCalledRtgsOne", typeof(FProgramResources), this.GetRuntimegroupNames());
                        } 
                        else
                        {
                            convertedValue = new MultiLanguageString("MsgStateNotCalledRtgsMore", typeof(FProgramResources), this.GetRuntimegroupNames());
                        }

                        break;
                    default:
                        // A value outside the listed cases, such as an integer cast to the enum,
                        // raises ArgumentException instead of producing a message.
                        throw new ArgumentException("This SafetyModeState is not known");
                }
            }

            // A string target gets the rendered text. Any other accepted target gets the
            // MultiLanguageString object itself.
            if (destinationType == typeof(string))
            {
                return convertedValue.ToString();
            }

            return convertedValue;
        }

        /// <summary>
        /// Builds one text containing the default name of each entry in RuntimegroupList, in list
        /// order and separated by commas.
        /// </summary>
        private MultiLanguageString GetRuntimegroupNames()
        {
            StringBuilder builder = new StringBuilder();
            for (int index = 0; index < this.RuntimegroupList.Count; index++)
            {
                // Each group number becomes the argument of the "MsgDefaultRuntimegroupName"
                // resource of DefaultBlocknameService. StringBuilder.Append calls ToString on that
                // object, so each name is resolved to text at this point.
                builder.Append(new MultiLanguageString("MsgDefaultRuntimegroupName", typeof(DefaultBlocknameService), this.RuntimegroupList[index]));
                // The comma is added only between entries. Three groups give name1,name2,name3,
                // and an empty list gives an empty string.
                if (index < this.RuntimegroupList.Count - 1)
                {
                    builder.Append(",");
                }
            }

            // The joined text is wrapped so that it can be passed as the argument of the message
            // chosen in ConvertTo.
            return new MultiLanguageString(builder.ToString());
        }
    }
}
