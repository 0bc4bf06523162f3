using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.TechnologicalService
{
    /// <summary>In 'add new' dialog for technological object you can also select 'start parameters' by the ButtonSupport
    /// implementation by api interface IEditorOpenCmdInfo.
    /// </summary>
    [PublicUse]
    public interface IAddNewTOSupport
    {
        /// <summary>Interface that must be implemented by each TO editor.
        ///  You can assume that you are hosted in a synchronous modal dialog.</summary>
        void OpenEditor(NameObjectCollection arguments);

        /// <summary>Returns the kind of LCSFilterResult for selected technological object.</summary>
        /// <param name="targetController">Target PLC which must support the TO selected.</param>
        /// <param name="selectedItem">Selected instruction in the filter list.</param>
        LCSFilterResults IsTOFeatureAvailable(ICoreObject targetController, IFilterElement selectedItem);

        /// <summary>Returns icon for selected technological object.</summary>
        /// <param name="selectedItem">Selected instruction in the filter list.</param>
        Icon GetTOTypeIcon(IFilterElement selectedItem);

        /// <summary>Returns short text for selected technological object.</summary>
        /// <param name="selectedItem">Selected instruction in the filter list.</param>
        string GetTOType(IFilterElement selectedItem);

        /// <summary>Returns long text for selected technological object.</summary>
        /// <param name="selectedItem">Selected instruction in the filter list.</param>
        string GetTOLongDescription(IFilterElement selectedItem);
    }
}
