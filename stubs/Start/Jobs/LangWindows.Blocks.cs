// 011's views (part of the group LangGroup), each made as the program makes it:
// - migration-configuration: MigrationConfigurationUserControl, made by its view DLC (MigrationConfigurationViewDlc), handed
//   the settings MigrationConfigurationDialog hands the view manager as the view's payload (the dialog frame around it is
//   the framework's view manager, which no stand-in serves);
// - ob-trigger: TriggerControl, the events that trigger a hardware interrupt OB, made on the OB's property page: the page
//   asks the block's logic (009's BlockBase, IPvcContentDescriptionEx) for its callback targets and calls the one named
//   CreateTriggerControl with the page's host control; the OB is made as block-find makes its blocks, under an S7-1500
//   (deleted again with the page).
// Not made: the add-new-block view (CreateBlockViewDlc's NewBlockControl with its name panel, details palette, buttons and
// type details): its view DLC asks the framework's folder service, which no stand-in serves, and the control reads its
// texts and layout from resources not in the tree (BlockLogicResource's MenuService and FeedbackBlocklogic, loaded from the
// assembly Siemens.Welrator.Lang.BlockLogic; the designer resources of NewBlockDetailsPalette and the others); the
// external source name conflict (ExternalSourceNameConflictControl, made by FeedbackMessageCellUIControl): its texts are
// ExternalSourceNameConflictRes resources, not in the tree.
extern alias LangGroup;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.DomainModel;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.PropertyEditor;
using Siemens.Automation.ObjectFrame;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic.PlcMigration.MigrationConfiguration;
using Start.Entries;

namespace Start.Jobs
{
    static partial class LangWindows
    {
        static partial void AddBlockWindows()
        {
            s_Views["migration-configuration"] = () =>
            {
                var view = new MigrationConfigurationViewDlc();
                view.Attach(Dlc.WorkingContext);
                view.SetPayload(new MigrationConfigurationViewSettings());
                return ((IView)view).Control;
            };
            s_Views["ob-trigger"] = () =>
            {
                ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
                ICoreObject target = LangEditors.NewTarget(context);
                ICoreObject block = LangBlocks.Blocks(context, target, "OB40=Hardware interrupt")
                    .GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>().First();
                ((ICoreAttributes)block.GetAttributeSet(typeof(ICoreAttributes))).Subtype = "OB.HWProcessInterrupt";
                var targets = ((IPvcContentDescriptionEx)IecplUtilities.GetIECPLObject(block)).CreateTargetObjects(Dlc.WorkingContext, new PropertyPageConfiguration());
                var page = new Panel { Name = "page" };
                // The target goes with the page, when the job closes it.
                page.Disposed += (s, e) => context.DeleteObjects(new[] { target });
                ((CallbackHandler)targets["CreateTriggerControl"]).CreateTriggerControl(page);
                return page;
            };
        }
    }
}
