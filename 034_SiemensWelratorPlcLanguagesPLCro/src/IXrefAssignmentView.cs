using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Automation.FrameApplication.FindReplace.DomainServices;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// interfaces of the assignment view
    /// </summary>
// ReSharper disable once InconsistentNaming
    public interface IXRefAssignmentView : IDlc, IView, System.IServiceProvider
    {
        /// <summary>
        /// Provides access to the frame information
        /// </summary>
        IFrameInformation FrameInformations { get; set; }

        /// <summary>
        /// Provides access to the selections
        /// </summary>
        ILocalSelectionProvider LocalSelectionProvider { get; }

        /// <summary>
        /// Handles the button clicks of the find and replace data container
        /// </summary>
        void On_FindReplaceDataContainer_ButtonClicked(object sender, ButtonClickedEventArgs e);
    }
}
