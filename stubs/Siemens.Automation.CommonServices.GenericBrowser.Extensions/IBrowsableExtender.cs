// Stand-in for the host framework: the extended name of a browsable, as the block editor's search and the safety
// editors read it.
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.CommonServices.GenericBrowser.Extensions
{
    public static class IBrowsableExtender
    {
        /// <summary>The adapter of the browsable's Name property; null where it has none.</summary>
        public static IPropertyAdapter ExtendedNameAdapter(this IBrowsable browsable, IGenericBrowser genericBrowser)
        {
            return browsable.PropertyAdapter("Name");
        }

        /// <summary>The value of that adapter as a multi-language string; null where the browsable has none.</summary>
        public static MultiLanguageString ExtendedNameValue(this IBrowsable browsable, IGenericBrowser genericBrowser)
        {
            object value = browsable.ExtendedNameAdapter(genericBrowser)?.PropertyValue;
            return value as MultiLanguageString ?? (value == null ? null : new MultiLanguageString(value.ToString()));
        }
    }
}
