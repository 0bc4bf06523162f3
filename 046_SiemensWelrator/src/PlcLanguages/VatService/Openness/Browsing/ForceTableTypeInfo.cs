/*
 * Fixed type description for force tables themselves, shaped like the entry type info: a constant
 * type name, no base types, no icon and "Name" as the name attribute.
 */
namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;

    internal class ForceTableTypeInfo : IBrowsableTypeInfo
    {
        private string m_TypeName = "Siemens.Simatic.PlcLanguages.VatService.Openness.Browsing.BrowsableForceTable";

        public string TypeName => m_TypeName;

        public IBrowsableTypeInfo[] GetBaseTypes()
        {
            return null;
        }

        public ImageResource GetIcon()
        {
            return (ImageResource)null;
        }

        public MultiLanguageString GetLocalizedAttributeName(string attributeName)
        {
            // Returns the attribute name unchanged as a MultiLanguageString.
            return (MultiLanguageString)attributeName;
        }

        public MultiLanguageString GetLocalizedTypeName(bool plural)
        {
            // Ignores plural and returns the raw type name string.
            return new MultiLanguageString(m_TypeName);
        }

        public string GetNameOfNameAttribute()
        {
            return "Name";
        }
    }
}
