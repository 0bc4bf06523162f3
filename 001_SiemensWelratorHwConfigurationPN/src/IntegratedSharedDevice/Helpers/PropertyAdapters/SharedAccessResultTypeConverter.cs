/*
 * Provides a TypeConverter base for shared-access result properties. It accepts only
 * SharedAccessResult values as input and passes them through unchanged. It renders them as a
 * string or MultiLanguageString by mapping Unknown and OutsideOfProject to resource texts and any
 * other result to a CPU name supplied by the subclass. The list of standard values comes from the
 * subclass's AddAvailablePlcs, with Unknown added when that list is empty and OutsideOfProject
 * always appended last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers.PropertyAdapters
{
    internal abstract class SharedAccessResultTypeConverter : TypeConverter
    {
        /// <summary>
        /// Subclass hook that appends one result per selectable PLC; GetStandardValues calls it on
        /// a fresh, empty list.
        /// </summary>
        protected abstract void AddAvailablePlcs(List<SharedAccessResult> list);

        /// <summary>
        /// Subclass hook for the display name of a result that is neither Unknown nor
        /// OutsideOfProject; returning null makes ConvertTo return null.
        /// </summary>
        protected abstract string GetCpuName(SharedAccessResult sharedAccess);

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (null == sourceType)
            {
                throw new ArgumentNullException(nameof(sourceType));
            }
            if (sourceType == typeof(SharedAccessResult))
            {
                return true;
            }
            // The nullable form is accepted too, so properties typed as SharedAccessResult? can
            // use this converter.
            if (sourceType == typeof(SharedAccessResult?))
            {
                return true;
            }
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (null == destinationType)
            {
                throw new ArgumentNullException(nameof(destinationType));
            }
            if (destinationType == typeof(SharedAccessResult))
            {
                return true;
            }
            if (destinationType == typeof(string))
            {
                return true;
            }
            if (destinationType == typeof(MultiLanguageString))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only an identity conversion: strings are not parsed back, so any value that is not a
        /// SharedAccessResult ends in NotSupportedException.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            if (value is SharedAccessResult sharedAccess)
            {
                return sharedAccess;
            }

            throw new NotSupportedException(string.Format("Cannot convert from {0}", value.GetType()));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (null == destinationType)
            {
                throw new ArgumentNullException(nameof(destinationType));
            }
            // A null value gives null for every destination type, and this check comes before the
            // type check.
            if (null == value)
            {
                return null;
            }

            if (value is SharedAccessResult sharedAccess)
            {
                if (destinationType == typeof(SharedAccessResult))
                {
                    return sharedAccess;
                }
                // The representation is computed before the destination is checked, so a null name
                // returns null even for an unsupported destination type.
                var representation = GetStringRepresentation(sharedAccess);
                if (representation == null)
                {
                    return null;
                }
                if (destinationType == typeof(string))
                {
                    return representation;
                }
                if (destinationType == typeof(MultiLanguageString))
                {
                    return new MultiLanguageString(representation);
                }
            }
            // Reached when the value is not a SharedAccessResult, or when the destination is
            // neither string nor MultiLanguageString and a name was found.
            throw new NotSupportedException(string.Format("Cannot convert {0} {1} to {2}", value.GetType(), value, destinationType));
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Example: two capable PLCs A and B give [A, B, OutsideOfProject]; none gives [Unknown,
        /// OutsideOfProject].
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var values = new List<SharedAccessResult>();
            AddAvailablePlcs(values);
            if (!values.Any())
            {
                values.Add(SharedAccessResult.Unknown);
            }
            values.Add(SharedAccessResult.OutsideOfProject);
            return new StandardValuesCollection(values.ToList());
        }


        private string GetStringRepresentation(SharedAccessResult sharedAccess)
        {
            // Unknown is tested before OutsideOfProject, so a result flagged as both shows the
            // Unknown text.
            if (sharedAccess.IsUnknown)
            {
                return SharedDevicePropertyAdapterHelper.AccessUnknown;
            }

            if (sharedAccess.IsOutsideOfProject)
            {
                return SharedDevicePropertyAdapterHelper.AccessOutsideOfProject;
            }

            return GetCpuName(sharedAccess);
        }
    }
}
