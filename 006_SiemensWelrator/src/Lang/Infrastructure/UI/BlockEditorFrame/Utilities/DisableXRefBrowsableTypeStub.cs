/*
 * Describes the placeholder's type with fixed, minimal answers. The runtime full type name serves
 * as both the type name and the localized name, there are no base types and no icon, and attribute
 * names come back unchanged.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.Lang.Infrastructure.UI.BlockEditorFrame.Utilities
{
    internal class DisableXRefBrowsableTypeStub : IBrowsableTypeInfo
    {
        private readonly IBrowsableTypeInfo[] m_BrowsableTypeInfoArray;
        private readonly MultiLanguageString m_LocalizedTypeName;

        public DisableXRefBrowsableTypeStub()
        {
            // Created once and kept, so every GetBaseTypes call returns this same empty array.
            m_BrowsableTypeInfoArray = new IBrowsableTypeInfo[0];
            m_LocalizedTypeName = new MultiLanguageString(GetType().FullName);
        }

        public string TypeName => GetType().FullName;

        public IBrowsableTypeInfo[] GetBaseTypes()
        {
            return m_BrowsableTypeInfoArray;
        }

        public ImageResource GetIcon()
        {
            return null;
        }

        public MultiLanguageString GetLocalizedAttributeName(string attributeName)
        {
            return new MultiLanguageString(attributeName);
        }

        public MultiLanguageString GetLocalizedTypeName(bool plural)
        {
            // The plural flag is ignored, so singular and plural requests get the same name built
            // from the full type name.
            return m_LocalizedTypeName;
        }

        public string GetNameOfNameAttribute()
        {
            return string.Empty;
        }
    }
}
