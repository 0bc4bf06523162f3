/*
 * Declares a disposable contract that holds a left and a right BlockEditorControlBase. Initialize
 * receives a logic object and an IView for each side. Block rechecking comes as a suspend and
 * resume pair, and the resume call takes a flag for whether to recheck.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{

    public interface ICompareSync : IDisposable
    {        
        IFeedbackContext ResultFeedbackContext { get; }
        bool SyncScrolling { get; set; }

        BlockEditorControlBase LeftEditor { get; }
        BlockEditorControlBase RightEditor { get; }

        bool GotoCompareConflict(CompareNavigate location);
        void Initialize(BlockEditorLogicBase leftLogic, IView leftInterfaceView, BlockEditorLogicBase rightLogic, IView rightInterfaceView );
        void RecheckBlock();
        void SuspendRecheckBlock();
        void ResumeRecheckBlock(bool doRecheck);
        void SynchronizeEditors(BlockEditorLogicBase blockEditorLogicBase);
    }
}
