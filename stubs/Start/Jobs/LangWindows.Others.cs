// 038's and 046's views and dialogs for lang-window. 038's add-new-object dialog (NewTODialog with its NewTOControl) is
// shown by to-add-dialog; the details areas its control makes are made here as the control makes them, on a PLC made in
// the project, each in a form of its own (inside the dialog they stand only after a technology button is picked, and no
// button can be made: its icons come from a resource assembly not in the tree):
// - to-type-details: TypeDetailsTO as NewTOControl.CreateTypeDetailsArea makes it (the PLC, the block service DLC, placed,
//   Initialize) for a technology object the browser's filter disabled: one parameter, the dialog's own text MsgToDesabled.
// - to-upgrade-details: UpgradeDetails as NewTOControl.TechnologyButtonClick makes it for a project to upgrade, its
//   parent the NewTOControl that NewTODialog makes; the technology button it repeats can't be made, none is handed.
// 046's ModifyValueDialog: modify-value made by the modify handler's own factory (CreateModifyValueDialog), the handler
// loaded as the block editor loads it (PlcLanguages.ModifyHandler, Init on a block of the PLC), shown as
// ModifyToValueInternal shows it; force-value made as the force handler's ForceToValue makes it (PlcLanguages.ForceHandler).
// The operand it shows comes from the debug syntax check's parser (004's STL parser, whose tables are not in the tree),
// so none is set; the value typed is checked on OK by the same parser, so no job types one.
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Dpi;
using LangGroup::Siemens.Welrator.PlcLanguages.TechnologicalService.AddNewObjectDialog;
using LangGroup::Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using LangGroup::Siemens.Welrator.PlcLanguages.VatService.ModifyHandling;
using Start.Entries;

namespace Start.Jobs
{
    static partial class LangWindows
    {
        static partial void AddOtherWindows()
        {
            s_Views["to-type-details"] = () => OnOthersPlc(plc =>
            {
                var details = new TypeDetailsTO(plc, (LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService)Dlc.Load("PlcLanguages.BlockLogic.BlockService"))
                {
                    Visible = false,
                    Dock = DockStyle.None,
                    Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                    Location = new Point(DpiAwarenessHelper.GetScaledValue(289), DpiAwarenessHelper.GetScaledValue(12)),
                    Size = new Size(DpiAwarenessHelper.GetScaledValue(250), DpiAwarenessHelper.GetScaledValue(420)),
                };
                var parameters = new NameObjectCollection();
                // The text in the dialog's resources (the resource namespace NewTOControl names them by).
                string resources = (string)typeof(NewTOControl).GetField("ResourceNamespace", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                parameters.Add("ToFolderDescrpt", new MultiLanguageString("MsgToDesabled", typeof(NewTOControl).Assembly.GetName().Name, resources).ToString());
                details.Initialize(parameters);
                details.Visible = true;
                return details;
            });
            s_Views["to-upgrade-details"] = () => OnOthersPlc(plc =>
            {
                var dialog = new NewTODialog(Dlc.WorkingContext, null);
                var control = new NewTOControl(Dlc.WorkingContext, plc, dialog);
                return new UpgradeDetails(control, null)
                {
                    Visible = true,
                    Dock = DockStyle.None,
                    Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                    Location = new Point(200, 12),
                    Size = new Size(300, 420),
                };
            });
            s_Dialogs["modify-value"] = () => OnOthersPlc(plc =>
            {
                ICoreObject block = LangBlocks.Blocks(plc.Context, plc, "FC1=Block_1").GetLinkedObjects(FolderData.AggregatedElements)[0];
                var handler = (ModifyHandler)Dlc.Load("PlcLanguages.ModifyHandler");
                handler.Init(block);
                IModifyValueDialog dialog = handler.CreateModifyValueDialog(JobType.ModifyJob);
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.SetPredefinedModifyValue("");
                return dialog.ShowDialog();
            });
            s_Dialogs["force-value"] = () => OnOthersPlc(plc =>
            {
                ICoreObject block = LangBlocks.Blocks(plc.Context, plc, "FC1=Block_1").GetLinkedObjects(FolderData.AggregatedElements)[0];
                var handler = (ForceHandler)Dlc.Load("PlcLanguages.ForceHandler");
                handler.Init(block);
                return new ModifyValueDialog(handler, JobType.Force, LangGroup::Siemens.Welrator.Lang.VAT.UI.ModifyValueDialogAutoCompletionFactory.Instance).ShowDialog();
            });
        }

        /// <summary>
        /// Makes a view or shows a dialog for a PLC made in the project as LangEditors.cs makes it; the PLC is deleted after the
        /// dialog, or with the view when its form disposes it.
        /// </summary>
        static T OnOthersPlc<T>(Func<ICoreObject, T> make)
        {
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject plc = LangEditors.NewTarget(context);
            Action delete = () => context.DeleteObjects(new List<ICoreObject> { plc });
            T made = default(T);
            try
            {
                made = make(plc);
                return made;
            }
            finally
            {
                if (made is Control view)
                {
                    view.Disposed += (s, e) => delete();
                }
                else
                {
                    delete();
                }
            }
        }
    }
}
