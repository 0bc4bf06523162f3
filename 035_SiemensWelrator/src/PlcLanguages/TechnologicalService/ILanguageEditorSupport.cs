using System.Collections.Generic;  // Used by GetEditorOpenCmdInfos()
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;  // Used by PublicUse attribute


namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    /// <summary>Provides language editor support for technological object editors.</summary>
    [PublicUse]
    public interface ILanguageEditorSupport
    {
        /// <summary>Sets the property page support of the editor.</summary>
        void SetPropertyPageSupport(IPropertyPageSupport theEditor);

        /// <summary>Provides a property container.</summary>
        IPropertyContainer GetPropertyContainer();

        /// <summary>Gets the object type name for the property tab.</summary>
        string GetObjectTypeNameForPropertyTab();

        /// <summary>Gets the descriptions of the editor open command buttons for the given callee.</summary>
        List<IEditorOpenCmdInfo> GetEditorOpenCmdInfos(ICoreObject callee);
    }
}
