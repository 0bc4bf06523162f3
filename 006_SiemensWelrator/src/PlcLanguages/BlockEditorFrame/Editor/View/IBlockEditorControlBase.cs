using System.Windows.Forms;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// The block editor control base of the PLC languages (implemented by BlockEditorControlBase).
    /// </summary>
    public interface IBlockEditorControlBase
    {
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

        bool IsClosing { get; set; }

        ICommandProcessorTopMultiCommandEvents CommandProcessor { get; }
    }
}
