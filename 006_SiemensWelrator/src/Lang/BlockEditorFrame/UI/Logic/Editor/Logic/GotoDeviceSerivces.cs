using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic
{
    /// <summary>
    /// What the "go to device" command of a block editor reads from the editor: its control, its ident manager and
    /// the command processor of its working context.
    /// </summary>
    internal sealed class GotoDeviceSerivces : GotoDevice.IRequiredServices
    {
        private readonly BlockEditorLogicBase m_BlockEditorLogic;

        public GotoDeviceSerivces(BlockEditorLogicBase blockEditorLogic)
        {
            m_BlockEditorLogic = blockEditorLogic;
        }

        public IBlockEditorControlBase BlockEditorControlBase => m_BlockEditorLogic.BlockEditorControlBase;

        public IIdentManagerExternal IdentManager => m_BlockEditorLogic.IdentManager;

        public ICommandProcessor CommandProcessor =>
            m_BlockEditorLogic.WorkingContext.DlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
    }
}
