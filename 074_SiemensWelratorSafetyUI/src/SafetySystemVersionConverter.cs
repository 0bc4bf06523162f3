using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Type converter of the safety system version adapter: the version is its text; the list offers the versions the
    /// safety library applies to the F-CPU. The list is not exclusive: a version stored in the settings that the list
    /// lacks is still shown (the adapter adds it to its combo box).
    /// </summary>
    internal class SafetySystemVersionConverter : TypeConverter
    {
        private readonly IFCpu m_FCpu;
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;

        public SafetySystemVersionConverter(IFCpu fCpu, ILibraryKnowHowPlus libraryKnowHowPlus)
        {
            m_FCpu = fCpu;
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return value is string version ? version : base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return destinationType == typeof(string) ? value?.ToString() ?? string.Empty : base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        /// <summary>
        /// No versions without an F-CPU or library know-how.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return m_FCpu == null || m_LibraryKnowHowPlus == null
                ? new StandardValuesCollection(new string[0])
                : new StandardValuesCollection(m_LibraryKnowHowPlus.GetApplicableSafetySystemVersions(m_FCpu));
        }
    }
}
