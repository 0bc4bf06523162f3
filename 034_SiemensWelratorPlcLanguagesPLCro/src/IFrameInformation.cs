using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef {
    /// <summary>
    /// interface for the passed through frame informations
    /// </summary>
    public interface IFrameInformation {
        /// <summary>
        /// Not documented; used as given by the frame.
        /// </summary>
        PIEBasics PieBasics { get; }

        PIEUIBasics PieuiBasics { get; }

        /// <summary>
        /// Gets or sets the control.
        /// </summary>
        /// <value>The control.</value>
        UserControl Control { get; set; }

        /// <summary>
        /// Gets the working context.
        /// </summary>
        /// <value>The working context.</value>
        IWorkingContext WorkingContext { get; }

        /// <summary>
        /// Gets or sets the warning icon.
        /// </summary>
        /// <value>The warning icon.</value>
        GraphicsContainer WarningIcon { get; set; }

        /// <summary>
        /// Gets or sets the start command.
        /// </summary>
        /// <value>The start command.</value>
        ICommand StartCommand { get; set; }

        /// <summary>
        /// Gets or sets the editor frame.
        /// </summary>
        /// <value>The editor frame.</value>
        IEditorFrame EditorFrame { get; set; }

        /// <summary>
        /// Gets or sets the target program.
        /// </summary>
        /// <value>The target program.</value>
        ICoreObject TargetProgram { get; set; }

        /// <summary>
        /// Gets a value indicating whether the crossreference is read onlymode.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is read only mode; otherwise, <c>false</c>.
        /// </value>
        bool IsReadOnlyMode { get; }

        /// <summary>
        /// This is the frame of the hosting editor, distinct from IView.ViewFrame.
        /// </summary>
        IFrame ViewFrame { get; set; }

        /// <summary>
        /// CrossRefView switches on this value to pick which factory handles find requests.
        /// </summary>
        string CommandId { get; set; }
    }
}
