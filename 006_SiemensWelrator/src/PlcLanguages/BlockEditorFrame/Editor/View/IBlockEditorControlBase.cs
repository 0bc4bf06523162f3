/*
 * Defines the block editor's view as its logic and helpers see it: a frame application IView that
 * also implements ISynchronizeInvoke, so work from other threads can be marshalled to it with
 * Invoke or BeginInvoke after checking InvokeRequired. Callers can read its lifecycle flags
 * (Disposing, IsDisposed, IsHandleCreated, IsClosing) and its logic, drawing, search, scaling,
 * favourites and selection helpers. They can also tell it to refresh the toolbar, property
 * selection, title and breakpoints, open task cards, manage child UI controls and suspend layout.
 */
using System.Windows.Forms;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// The block editor control base of the PLC languages (implemented by BlockEditorControlBase).
    /// </summary>
    public interface IBlockEditorControlBase : Siemens.Automation.FrameApplication.IView, System.ComponentModel.ISynchronizeInvoke
    {
        /// <summary>
        /// Check this together with IsDisposed and IsHandleCreated before marshalling calls to the
        /// view, because a WinForms control without a live handle cannot run Invoke.
        /// </summary>
        bool Disposing { get; }

        bool IsHandleCreated { get; }

        Form ParentForm { get; }

        SearchReplaceHelper SearchReplaceHelper { get; }

        DrawSettings DrawSettings { get; }

        BlockEditorLogicBase BlockEditorLogicBase { get; }

        void UpdateToolbar();

        void UpdatePropertyPageSelection();

        bool SelectAll();

        void ClearSelection();

        void ActivateCompareResultToolWindow();

        void UpdateEditorTitle();

        bool CloseParentEditorFrame();

        /// <summary>
        /// This is the only lifecycle flag callers can set; Disposing, IsDisposed and
        /// IsHandleCreated are read-only.
        /// </summary>
        bool IsClosing { get; set; }

        ICommandProcessorTopMultiCommandEvents CommandProcessor { get; }
        bool IsDisposed { get; }
        Control ParentControl { get; }
        ILanguageServiceContainer LanguageServiceContainer { get; }
        IScaleManager ScaleManager { get; }
        FavouritesManager FavoritesManager { get; }
        SelectionDistributor PropertiesSelectionDistributor { get; }
        /// <summary>
        /// IActiveUIControlContainer declares the same member, so one public property on a class
        /// that implements both interfaces satisfies both.
        /// </summary>
        IUIControl LastActiveUIControlDeep { get; }
        int GetFocusedIdent();
        void AddUIControl(IUIControl control);
        void RemoveUIControl(IUIControl control);
        void ActivateDebugTaskcard();
        void ActivateInstructionTaskcard();
        void UpdateBreakpointControl();
        /// <summary>
        /// These are two pairs of layout suspension calls with the same shape as the WinForms
        /// Control methods; pair each suspend with the resume of the same kind.
        /// </summary>
        void SuspendLayout();
        void ResumeLayout();
        void OptimizedSuspendLayout();
        void OptimizedResumeLayout(bool performLayout);
    }
}
