// 034's Windows Forms views (the program information of a PLC: assignment list, call structure, dependency structure,
// resources) and its filter dialog. 034's XRefStarter opens the views for a PLC (command IECPL.XRef…Command on the PLC):
// the frame group shows each view by the id its snap-in XML names (not in the tree), handing it a FrameInformation made
// for the PLC and the command; the frame then takes the view's Control. Here each view class is made as that DLC, attached
// to the project's working context, given that payload and asked for its Control, on a controller target PLC_1 made in the
// project as LangEditors.cs makes it (an S7-1500). The views' controls (XRefAssignmentControl; CallStructureControl,
// DependencyStructureControl and ResourcesControl, the subclasses of ControlBase) exist only inside them. The filter
// dialog (FilterDialog) is opened by the assignment list's command IECPL.FilterButtonAssignmentList, handed to its
// control as the command processor does.
extern alias LangGroup;
using System;
using System.Collections;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Start.Entries;
using PLCrossRef = LangGroup::Siemens.Welrator.PlcLanguages.PLCrossRef;

namespace Start.Jobs
{
    static partial class LangWindows
    {
        static partial void AddCrossReferenceWindows()
        {
            s_Views["xref-assignment-list"] = () => CrossReferenceView(new PLCrossRef.XRefAssignmentView(), "IECPL.XRefAssignmentListCommand", "AssignmentList", AssignmentOptions);
            s_Views["xref-call-structure"] = () => CrossReferenceView(new PLCrossRef.CallStructureView(), "IECPL.XRefCallStructureCommand", "CallStructure", StructureOptions);
            s_Views["xref-dependency-structure"] = () => CrossReferenceView(new PLCrossRef.DependencyStructureView(), "IECPL.XRefDependencyStructureCommand", "DependencyStructure", StructureOptions);
            s_Views["xref-resources"] = () => CrossReferenceView(new PLCrossRef.ResourcesView.ResourcesView(), "IECPL.ResourcesCommand", "ResourcesEditor");
            s_Dialogs["xref-filter-dialog"] = () =>
            {
                var list = (ICommandTarget)CrossReferenceView(new PLCrossRef.XRefAssignmentView(), "IECPL.XRefAssignmentListCommand", "AssignmentList", AssignmentOptions);
                list.Execute(new Command("IECPL.FilterButtonAssignmentList") { Arguments = new NameObjectCollection(), WorkingContext = Dlc.WorkingContext });
            };
        }

        /// <summary>The view options the assignment list reads.</summary>
        static readonly string[] AssignmentOptions = { "RetainToggleButton", "UsedAddresses", "UnusedAddresses" };

        /// <summary>The view options the call and dependency structures read.</summary>
        static readonly string[] StructureOptions = { "GridLayout", "CheckConsistency", "ShowOnlyConflicts", "ShowDoubleAccess", "ShowMultipleAccess", "ShowWithMaxLocMem", "Collapsed" };

        /// <summary>The view made for a new PLC as the frame makes it for XRefStarter's command COMMANDID: attached, given the
        /// frame information, its control taken. The view options it reads (under PlcLanguages/PLCrossRef/TOOL/ViewOptions/),
        /// which the framework makes from the installation's setting templates (not here), are made with no value.</summary>
        static Control CrossReferenceView(IView view, string commandId, string tool, params string[] options)
        {
            var settings = (ISettingsService)Dlc.Load("Siemens.Automation.CommonServices.SettingsService");
            foreach (string option in options)
            {
                settings.CreateSetting($"PlcLanguages/PLCrossRef/{tool}/ViewOptions/{option}", null);
            }
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject plc = LangEditors.NewTarget(context);
            ((IDlc)view).Attach(Dlc.WorkingContext);
            ((IDlc)view).PostAttach();
            var command = new Command(commandId) { CommandObjects = new ArrayList { plc }, Arguments = new NameObjectCollection(), WorkingContext = Dlc.WorkingContext };
            view.SetPayload(new PLCrossRef.FrameInformation(Dlc.WorkingContext) { StartCommand = command, TargetProgram = plc, CommandId = commandId });
            return view.Control;
        }
    }
}
