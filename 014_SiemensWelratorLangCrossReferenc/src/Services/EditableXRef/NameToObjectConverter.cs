using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.CrossReference.Services.EditableXRef
{
    /// <summary>
    /// Converts between the name typed into the scope of a cross-reference and the object it names in the scope
    /// object (a controller): a name is looked up there (tags by address or symbol, blocks, members); an object
    /// shows as its name.
    /// </summary>
    internal class NameToObjectConverter : TypeConverter
    {
        private readonly ICoreObject m_ScopeObject;

        public NameToObjectConverter(ICoreObject scopeObject)
        {
            m_ScopeObject = scopeObject ?? throw new ArgumentNullException(nameof(scopeObject));
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>The object the name stands for in the scope; null where nothing matches.</summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string name)
            {
                IObjectLookup lookup = ((IDlc)m_ScopeObject.Context).WorkingContext.DlcManager.LoadByDlcId(DlcIds.Iecpl.CrossRef.ObjectLookup);
                return string.IsNullOrWhiteSpace(name) ? null : lookup.LookUp(m_ScopeObject, name.Trim());
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is IBrowsable browsable)
            {
                return browsable.NameValue() ?? (browsable as ICoreObject)?.GetName() ?? string.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
