/*
 * Fixed type description for force-table entries, reporting the entry type name, no base types, no
 * icon and "Name" as the name attribute.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;

    internal class ForceTableEntryTypeInfo : IBrowsableTypeInfo
    {
        private string m_TypeName = "Siemens.Simatic.PlcLanguages.VatService.Openness.ForceTableEntry";

        public string TypeName => m_TypeName;

        public IBrowsableTypeInfo[] GetBaseTypes()
        {
            return null;
        }

        public ImageResource GetIcon()
        {
            return (ImageResource)null;
        }

        /// <summary>
        /// Attribute names are not translated; the given name is converted to a MultiLanguageString
        /// as is.
        /// </summary>
        public MultiLanguageString GetLocalizedAttributeName(string attributeName)
        {
            return (MultiLanguageString)attributeName;
        }

        /// <summary>
        /// The plural flag is ignored, so singular and plural names are the same raw type name.
        /// </summary>
        public MultiLanguageString GetLocalizedTypeName(bool plural)
        {
            return new MultiLanguageString(m_TypeName);
        }

        public string GetNameOfNameAttribute()
        {
            return "Name";
        }
    }
}
