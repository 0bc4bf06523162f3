using Siemens.Automation.CommonServices;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using BLControls = Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Reports an error for the given control.
    /// </summary>
    internal delegate void AddErrorHandler(System.Windows.Forms.Control sender, ErrorEventArgs args);

    /// <summary>
    /// Removes the error of the given control; removed tells whether one was present.
    /// </summary>
    public delegate void RemoveErrorHanlder(System.Windows.Forms.Control sender, out bool removed);

    /// <summary>
    /// Block type specific part of the new block dialog.
    /// </summary>
    internal interface ITypeDetailsControl
    {
        event AddErrorHandler AddError;

        event RemoveErrorHanlder RemoveError;
                
        /// <summary>
        /// Initialize the control. This is the last call after the constructor.
        /// </summary>
        void Initialize();

        /// <summary>
        /// checks if the control is ok to create a new block
        /// </summary>
        /// <returns>true, if OK.</returns>
        bool CanCreate();

        /// <summary>
        /// Save settings for newly created block to cache.
        /// The cached values are restored upon next call to control.
        /// </summary>
        void SaveSettings();
        /// <summary>
        /// the component is closed. respond with clean up.
        /// </summary>
        void Closed();

        /// <summary>
        /// fills the supplied command with base related data
        /// </summary>
        /// <param name="cmdNewBlock">Command that is to be filled.</param>
        /// <returns>True if the command has been successfully filled. Otherwise: False.</returns>
        bool FillNewBlockCommand(ICommand cmdNewBlock);

        /// <summary>
        /// Update the header attributes in the New Block dialog after a block is created 
        /// and selection has changed in System message view of IxsaLor.
        /// </summary>
        void UpdateHeaderAttributes();

        /// <summary>
        /// Enable or Disable Ok Button in New Block Dialog
        /// </summary>
        bool EnableOK { get; }
    }
}
