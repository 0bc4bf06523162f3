// Stands in for the host framework's Siemens.Automation.Basics.Browsing.IBrowsableTypeInfo.
using Siemens.Automation.Basics;
namespace Siemens.Automation.Basics.Browsing
{
    public interface IBrowsableTypeInfo
    {
        IBrowsableTypeInfo[] GetBaseTypes();
        ImageResource GetIcon();
        MultiLanguageString GetLocalizedAttributeName(string attributeName);
        MultiLanguageString GetLocalizedTypeName(bool plural);
        string GetNameOfNameAttribute();
        string TypeName { get; }
    }
}
