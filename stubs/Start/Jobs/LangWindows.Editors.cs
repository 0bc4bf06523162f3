// 006's Windows Forms views (the editors' frame), for lang-window. The debugging and instruction task cards and
// the monitoring structures tool window are views (AbstractViewDlc) the frame's view manager makes: created, attached to
// the project's working context and post-attached, then asked for their control, before any editor hands them its editor
// logic (the frame shows them with no editor open): trigger-condition (TriggerConditionView: TriggerConditionControl2),
// call-stack (CallStackView: CallStackControl with its CallStackList), favourites (FavouritesView: FavouritesControl, an
// ImageListControl), monitoring-structures (MonitoringStructuresView: GridContainerControl, its empty page while nothing
// is selected). The breakpoint task card (breakpoints: BreakpointView, BreakpointControl with its BreakpointListControl)
// is a DLC, handed its domain logic (BreakpointLogic, a DLC) and the logic its view, as the framework does.
// instruction-search is the instructions toolbar's search box (CustomControl), made by its DLC CustomControlProvider;
// waiting-for-online-data the banner (WaitingForOnlineDataIndicator) as IndicatorBasedDebugWatchJobObserver makes it;
// fading-form the editor's busy overlay (FadingForm) as BlockEditorControlBase.FadingForm makes it (in the draw settings'
// FadingFormBackColor, IECPLColors'), shown as a form of its own: no editor control of the tree derives from the base.
// instructions: the instruction task card's palette (InstructionView: InstructionBrowser, its domain grid), made as the other
// task cards, before the task card's initializer hands it the editor's support and an instruction logic: no instructions
// (they come from the system library, which the tree lacks); its column headers' setting made with no value. Left out:
// InstructionBrowserControl (038's add-new-object control loads it and fills it at once from the system library: the
// library content's resource manager needs the system library's directories, absent), NewSymbolDialogForm (only an editor
// logic's NewSymbolDialogSupport opens it, for an editor's operands; its NewSymbolService DLC attaches with 004's
// ParserUtilities, whose tables are not in the tree).
// trigger-condition-dialog: the dialog (TriggerConditionDialog) the online manager's TriggerConditionDialogHelper shows for a
// block's status trigger, made as the online manager makes them with no editor open: the device from the online connection
// factory for a function of an S7-1500 (its debug device registered at 021's ident depository), its trigger as
// CreateStatusTrigger makes it, the cross-reference information and settings (the dialog's size settings made with no value).
extern alias LangGroup;
using System.Windows.Forms;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.Toolbar;
using Siemens.Automation.FrameApplication.ViewManager;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic;
using LangGroup::Siemens.Welrator.PlcLanguages.PLCrossRef;
using LangGroup::Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using LangGroup::Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl;
using Start.Entries;

namespace Start.Jobs
{
    static partial class LangWindows
    {
        static partial void AddEditorWindows()
        {
            s_Views["trigger-condition"] = () => TaskCard(new TriggerConditionView());
            s_Views["call-stack"] = () => TaskCard(new CallStackView());
            s_Views["favourites"] = () => TaskCard(new FavouritesView());
            s_Views["monitoring-structures"] = () => TaskCard(new MonitoringStructuresView());
            s_Views["breakpoints"] = () =>
            {
                var view = (BreakpointView)Dlc.Load(typeof(BreakpointView).FullName);
                var logic = (IViewDomainLogic)Dlc.Load(typeof(BreakpointLogic).FullName);
                logic.SetView(view);
                view.SetDomainLogic(logic);
                return view.Control;
            };
            s_Views["instruction-search"] = () => ((ICustomControlProvider)Dlc.Load(typeof(CustomControlProvider).FullName)).CreateControl();
            s_Views["waiting-for-online-data"] = () => new WaitingForOnlineDataIndicator { Dock = DockStyle.Top };
            s_Views["fading-form"] = () => new FadingForm(IECPLColors.FadingFormBackColor, 0.9);
            s_Dialogs["trigger-condition-dialog"] = () =>
            {
                // The dialog's size settings, which the framework makes from the installation's setting templates (not here): made with
                // no value.
                var settings = (ISettingsService)Dlc.Load(DlcIds.Platform.CommonServices.SettingsService);
                settings.CreateSetting("Welrator/Lang/Frame/TriggerConditionDialog/Width", null);
                settings.CreateSetting("Welrator/Lang/Frame/TriggerConditionDialog/Height", null);
                // A block with its block logic (LangBlocks.Blocks) of an S7-1500 (as open-block makes it), taken as the editor logic takes it.
                ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
                ICoreObject target = LangEditors.NewTarget(context);
                try
                {
                    ICoreObject core = LangBlocks.Blocks(context, target, "FC1=Block_1").GetLinkedObjects(FolderData.AggregatedElements)[0];
                    var block = (ICodeBlock)IecplUtilitiesFacade.Instance.GetIECPLObject(core);
                    // The online manager's device (Initialize) and status trigger (CreateStatusTrigger), then its dialog support (its
                    // breakpoint service, the editor logic's language service, is used only to apply a breakpoint's result: none here).
                    using (IOnlineDevice device = ((IOnlineConnectionFactory)Dlc.Load(FrameDlcIds.Online.OnlineConnectionFactory)).Create(block))
                    {
                        IDebugTrigger trigger = device.CreateTrigger();
                        trigger.SetMode(TriggerMode.Permanent, 300);
                        trigger.Event = TriggerEvent.CycleEnd;
                        new TriggerConditionDialogHelper(device.DebugDevice, block, (IXRefInformation)Dlc.Load(DlcIds.Iecpl.CrossRef.XRefInformation),
                            settings, null).ShowBlockDialog(trigger, out _);
                    }
                }
                finally
                {
                    context.DeleteObjects(new[] { target });
                }
            };
            s_Views["instructions"] = () =>
            {
                // The column headers' setting, which the framework makes from the installation's setting templates (not here): made
                // with no value.
                ((ISettingsService)Dlc.Load("Siemens.Automation.CommonServices.SettingsService")).CreateSetting(ShowHideColumnHeaders.ShowColumnHeadersSetting, null);
                return TaskCard(new InstructionView());
            };
        }

        /// <summary>A view as the view manager makes it: attached to the project's working context and post-attached, then its control.</summary>
        static Control TaskCard<T>(AbstractViewDlc<T> view) where T : Control
        {
            view.Attach(Dlc.WorkingContext);
            view.PostAttach();
            return view.Control;
        }
    }
}
