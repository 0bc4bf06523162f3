using System;
using PublicAccessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.BlockInterface.DOLExternal
{
    /// <summary>
    /// The block interface's accessibility (as the ident storage keeps it) and the public one of the
    /// members name the same accessibilities; where the code hands one to the other it converts
    /// here, name for name. A name the other enum lacks becomes its undefined or unknown value.
    /// </summary>
    public static class AccessibilityConversion
    {
        public static Accessibility ToBlockInterfaceAccessibility(this PublicAccessibility accessibility)
        {
            return Enum.TryParse(accessibility.ToString(), true, out Accessibility result) ? result : Accessibility.Undefined;
        }

        public static PublicAccessibility ToPublicAccessibility(this Accessibility accessibility)
        {
            return Enum.TryParse(accessibility.ToString(), true, out PublicAccessibility result) ? result : PublicAccessibility.Unknown;
        }

        /// <summary>The accessibility of an object-oriented block (a method's), as the public one names it.</summary>
        public static PublicAccessibility ToPublicAccessibility(this Siemens.Welrator.Lang.Model.OOP.Accessibility accessibility)
        {
            return Enum.TryParse(accessibility.ToString(), true, out PublicAccessibility result) ? result : PublicAccessibility.Unknown;
        }
    }
}
