using Siemens.Automation.Basics;
using System.Linq;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    /// <summary>Related subobject information for a menu item of the instruction specific ButtonSupport dropdown
    /// menu.</summary>
    [PublicUse]
    public interface IEditorOpenCmdRelatedObjectInfo
    {
        /// <summary>Gets the parameter name of the related object.</summary>
        string GetParamName();

        /// <summary>Position of the menu item from top (value 0) to bottom starting with 0.</summary>
        int GetMenuItemPosition();

        /// <summary>Get the translated dropdown menu item name.</summary>
        MultiLanguageString GetMenuItemLabel();

        /// <summary>Gets the help entry of the menu item.</summary>
        MultiLanguageString GetMenuItemHelpEntry();
    }
}
