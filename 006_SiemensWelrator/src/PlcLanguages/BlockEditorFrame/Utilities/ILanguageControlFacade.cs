using System;
using System.Windows.Forms;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
    /// <summary>
    /// Facade interface for a language control (i.e. FBD, LAD, STL, BRIVOBEX). There are different
    /// language control implementations, but all of them are different realizations
    /// of this facade interface. The editor logic is based on this facade interface
    /// so that different language controls can be used.
    /// </summary>
    internal interface ILanguageControlFacade : IDisposable
    {
        event EventHandler GotFocus;
        System.Drawing.Size Size { get; set; }
        bool Visible { get; set; }
        ILanguageServiceProvider LanguageServiceProvider { get; set; }
        ICommandTarget CommandTarget { get; }
        ISelectionProvider SelectionProvider { get; }
        /// <summary>
        /// Pair with RemoveFromContainer on the same container before disposing.
        /// </summary>
        void AddToContainer(Control container);
        void RemoveFromContainer(Control container);
        /// <summary>
        /// Selects the element with the given unique id in the control.
        /// </summary>
        void SelectUId(int uId);
    }
}
