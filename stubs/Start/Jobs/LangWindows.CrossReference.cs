// 034's Windows Forms views, the program information of a PLC: the assignment list (XRefAssignmentView with its
// XRefAssignmentControl), the call structure and the dependency structure (CallStructureView, DependencyStructureView with
// CallStructureControl, DependencyStructureControl, the subclasses of ControlBase). 034's XRefStarter opens them for a PLC
// (its commands IECPL.XRef…Command on the PLC): the frame group shows each view by the id its snap-in XML names (not in the
// tree), handing it a FrameInformation made for the PLC and the command, and takes the view's Control. Here each view class
// is made as that DLC, attached to the project's working context, given that payload and asked for its Control, on a
// controller target PLC_1 made in the project as LangEditors.cs makes it (an S7-1500); the controls exist only inside them.
// Left out: the resources view (ResourcesView, ResourcesControl): its control reads its designer resources, not in the
// tree, as it is made (MissingManifestResourceException in InitializeComponent); the filter dialog (FilterDialog) reads its page from Meta\FrameApplication\SettingsEditor\
// Welrator-Lang-PLCrossRef-AssignmentFilterEditor.xml, not in the tree; the dialog of accesses to go to (RWAccessDialog)
// is opened for two or more accesses of an ident found in the blocks' written idents, which need 004's STL parser tables.
extern alias LangGroup;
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
            s_Views["xref-assignment-list"] = () => CrossReferenceView(new PLCrossRef.XRefAssignmentView(), "IECPL.XRefAssignmentListCommand", "AssignmentList",
                "RetainToggleButton", "UsedAddresses", "UnusedAddresses");
            s_Views["xref-call-structure"] = () => CrossReferenceView(new PLCrossRef.CallStructureView(), "IECPL.XRefCallStructureCommand", "CallStructure", StructureOptions);
            s_Views["xref-dependency-structure"] = () => CrossReferenceView(new PLCrossRef.DependencyStructureView(), "IECPL.XRefDependencyStructureCommand", "DependencyStructure", StructureOptions);
        }

        /// <summary>The view options the call and dependency structures read.</summary>
        static readonly string[] StructureOptions = { "GridLayout", "CheckConsistency", "ShowOnlyConflicts", "ShowDoubleAccess", "ShowMultipleAccess", "ShowWithMaxLocMem", "Collapsed" };

        /// <summary>The view made for a new PLC as the frame makes it for XRefStarter's command COMMANDID: attached, given the
        /// frame information, its control taken; closed and the PLC deleted when its form closes. The view options it reads (under PlcLanguages/PLCrossRef/TOOL/ViewOptions/),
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
            Control control = view.Control;
            // Closed with the form it is shown in, as a frame closes its view; then the PLC is deleted again.
            control.ParentChanged += (sender, e) =>
            {
                Form form = control.FindForm();
                if (form != null)
                {
                    form.FormClosed += (s, closed) =>
                    {
                        view.Close();
                        context.DeleteObjects(new[] { plc });
                    };
                }
            };
            return control;
        }
    }
}
