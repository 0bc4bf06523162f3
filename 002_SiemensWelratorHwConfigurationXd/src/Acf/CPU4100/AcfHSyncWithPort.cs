/*
 * Hooks into copy, move, exchange and delete actions so that an H-Sync logical element under an
 * affected item's parent gets a "Port_1" subitem, and linked modules are removed on exchange and
 * delete. InitAcf subscribes four init handlers to the manager's base actions, and PrepareRemove
 * unsubscribes them. Copy and move register CopyMovePrepare for step 1000. Exchange registers
 * ExchangePostCreate for step 9000 and deletes one matching child at once. Both step callbacks
 * pass each item's target to CreatePort. Every handler does nothing for check-only actions or in a
 * temporary context.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using DomainModel = Siemens.Automation.DomainModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.CPU4100
{
    /// <summary>
    /// Creates a Port automatically after copy something to a H-Sync subslot
    /// </summary>
    [Acf("AcfHSyncWithPort", 15, 0, 0, 0)]
    class AcfHSyncWithPort : AcfSingletonBase
    {
        /// <summary>
        /// Shared between calls but set anew at the start of each CopyMovePrepare run; true means
        /// the current object's roles equal exactly Source, and then no item gets a port.
        /// </summary>
        bool isCopyPaste = false;

        /// <summary>
        /// Constructor of AcfHSyncWithPort
        /// </summary>
        public AcfHSyncWithPort(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// Initialize Acf
        /// </summary>
        public override void InitAcf(IAcfManager mgr)
        {
            // Checked before base init and subscription, so a null manager leaves nothing half
            // registered.
            if (mgr == null)
                throw new ArgumentNullException("mgr");
            base.InitAcf(mgr);
            // The subscriptions stay active until PrepareRemove removes the same four handlers;
            // until then the manager keeps calling this instance.
            mgr.BaseActions.CopyInit += new ActionInitEventHandler(CopyInit);
            mgr.BaseActions.MoveInit += new ActionInitEventHandler(MoveInit);
            mgr.BaseActions.ExchangeInit += new ActionInitEventHandler(ExchangeInit);
            mgr.BaseActions.DeleteInit += new ActionInitEventHandler(DeleteInit);
        }

        /// <summary>
        /// Prepare remove
        /// </summary>
        public override void PrepareRemove(IAcfManager mgr)
        {
            base.PrepareRemove();
            // Removing with new delegates works because delegate equality compares target instance
            // and method, so these match the ones added in InitAcf.
            mgr.BaseActions.CopyInit -= new ActionInitEventHandler(CopyInit);
            mgr.BaseActions.MoveInit -= new ActionInitEventHandler(MoveInit);
            mgr.BaseActions.ExchangeInit -= new ActionInitEventHandler(ExchangeInit);
            mgr.BaseActions.DeleteInit -= new ActionInitEventHandler(DeleteInit);
        }

        /// <summary>
        /// Copy is initialized
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">ActionInitEventArgs</param>
        private void CopyInit(object sender, ActionInitEventArgs e)
        {
            // Check-only runs and temporary contexts register no step, so they never create ports.
            if (!e.ActionManager.IsCheckOnly && !HwcnBasicsFacade.IsTemporaryContext)
            {
                e.ActionManager.RegisterForStep(1000, CopyMovePrepare);
            }
        }

        /// <summary>
        /// Move is initialized
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">ActionInitEventArgs</param>
        private void MoveInit(object sender, ActionInitEventArgs e)
        {
            if (!e.ActionManager.IsCheckOnly && !HwcnBasicsFacade.IsTemporaryContext)
            {
                e.ActionManager.RegisterForStep(1000, CopyMovePrepare);
            }
        }


        /// <summary>
        /// Exchange is Initialized
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">ActionInitEventArgs</param>
        private void ExchangeInit(object sender, ActionInitEventArgs e)
        {
            if (!e.ActionManager.IsCheckOnly && !HwcnBasicsFacade.IsTemporaryContext)
            {
                // The port creation waits for step 9000, while the removal below happens
                // immediately during init.
                e.ActionManager.RegisterForStep(9000, ExchangePostCreate);
                IConfigBase currentObject = e.ActionData.CurrentObject;

                // The type name stored in AutoCreatedSubPortPath (empty if unset) becomes the type
                // filter for the children searched below.
                string ownerTypeName = (string)currentObject.AttributeAccess.GetAnyAttribute<string>("AutoCreatedSubPortPath", new AttributeAccessCode(), "");
                IConfigObjectTypeInfo typeInfo = HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(ownerTypeName, new Siemens.Automation.Basics.DlcVersion(-1, -1, -1, -1));
                // Among children of that type, only one whose Container link is the current object
                // itself is deleted; the return stops after the first match, so at most one module
                // goes per exchange.
                foreach (IConfigObject oldModule in currentObject.LinkAccess.GetLinkedObjects((int)DomainModel.HWObjectData.Children, typeInfo))
                {
                    IConfigBase container = oldModule.LinkAccess.GetLinkedObject((int)DomainModel.DeviceItemData.Container);
                    if ((container != null) && (container == currentObject))
                    {
                        DeleteModule(oldModule);
                        return;
                    }
                }
            }
        }


        /// <summary>
        /// Delete is initialized
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">ActionInitEventArgs</param>
        private void DeleteInit(object sender, ActionInitEventArgs e)
        {
            if (!e.ActionManager.IsCheckOnly && !HwcnBasicsFacade.IsTemporaryContext)
            {
                // Each element linked to the object being deleted is removed through its own
                // delete action.
                foreach (IConfigObject module in e.ActionData.CurrentObject.LinkAccess.GetLinkedObjects((int)DomainModel.HWObjectData.Elements))
                {
                    DeleteModule(module);
                }
            }
        }

        /// <summary>
        /// Check the operation
        /// </summary>
        /// <param name="objectRoles">the type of the operation</param>
        /// <returns>True if the action is move or copy</returns>
        private bool IsCopyOrMoveAction(ActionObjectRoles objectRoles)
        {
            // Each role is a flag test, so any combination that includes one of the three flags
            // counts; for example Source|Target yields true.
            return ((objectRoles & ActionObjectRoles.Source) == ActionObjectRoles.Source)
                 || ((objectRoles & ActionObjectRoles.CopySource) == ActionObjectRoles.CopySource)
                 || ((objectRoles & ActionObjectRoles.MoveSource) == ActionObjectRoles.MoveSource);
        }

        /// <summary>
        /// CopyMove prepare
        /// </summary>
        /// <param name="sequenceNumber">Number of sequence</param>
        /// <param name="data">data which are copied</param>
        private void CopyMovePrepare(int sequenceNumber, IActionData data)
        {
            if (data == null)
                return;

            IPasteActionData pasteActionData;
            pasteActionData = data as IPasteActionData;
            if (pasteActionData == null)
                return;
            // Reset here so a previous paste cannot suppress ports for a later move.
            isCopyPaste = false;
            // This is an exact equality, not a flag test: roles of Source|CopySource do not count
            // as copy-paste.
            if (pasteActionData.GetRoles(pasteActionData.CurrentObject) == ActionObjectRoles.Source)
            {
                isCopyPaste = true;
            }

            foreach (IActionDataItem item in pasteActionData.Items)
            {

                if (item != null && item.Target != null)
                {
                    IConfigBase hwObject = item.Target as IConfigBase;
                    // When the current object is exactly Source, no item gets a port; otherwise
                    // each non-null target does.
                    if (!isCopyPaste)
                    {
                        CreatePort(hwObject);
                    }
                }

            }
        }

        /// <summary>
        /// Execute the Exchange Action
        /// </summary>
        /// <param name="sequenceNumber">Number of the sequence</param>
        /// <param name="data">Data items that went through an exchange</param>
        private void ExchangePostCreate(int sequenceNumber, IActionData data)
        {
            if (data == null)
                return;

            IExchangeActionData exchangeData;
            exchangeData = data as IExchangeActionData;
            if (exchangeData == null)
                return;

            foreach (IActionDataItem item in exchangeData.Items)
            {
                if (item != null && item.Target != null)
                {
                    IConfigBase hwObject = item.Target as IConfigBase;
                    // Unlike CopyMovePrepare, every non-null target gets CreatePort regardless of
                    // roles.
                    CreatePort(hwObject);
                }
            }
        }

        /// <summary>
        /// Create a port
        /// </summary>
        /// <param name="hSyncModule">H-Sync Module how insert</param>
        private void CreatePort(IConfigBase hSyncModule)
        {
            // Goes from the module to its Parent and then over the parent's LogicalElements; only
            // those whose Subtype is "S7400.CPU.HSync" are processed.
            foreach (IConfigObject cpu in hSyncModule.LinkAccess.GetLinkedObject((int)DomainModel.DeviceItemData.Parent).LinkAccess.GetLinkedObjects((int)DomainModel.HWObjectData.LogicalElements))
            {
                string subType = (string)cpu.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), String.Empty);
                if (cpu != null && subType == "S7400.CPU.HSync")
                {
                    // The port goes one slot past the H-Sync element's position: PositionNumber 3
                    // gives slot 4, and missing device item data gives slot 1.
                    int startCreationSlot = 0;
                    IDeviceItemData deviceItemData = (IDeviceItemData)(cpu.ConfigObject.CoreObject.GetAttributeSet(typeof(IDeviceItemData)));
                    if (deviceItemData != null)
                        startCreationSlot = deviceItemData.PositionNumber;

                    int actualStartCreationSlot = startCreationSlot + 1;

                    AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                    if (!attributeAccessCode.IsOkay) return;

                    // Stores the chosen slot as text, for example "4", in AvailablePositionNumbers
                    // before creation; the returned code replaces the fresh one and is reset
                    // before the path read.
                    attributeAccessCode = cpu.AttributeAccess.SetAnyAttribute<string>("AvailablePositionNumbers", actualStartCreationSlot.ToString());

                    attributeAccessCode.Reset();
                    string autoCreatedSubPortPath = cpu.AttributeAccess.GetAnyAttribute<string>("AutoCreatedSubPortPath", attributeAccessCode, "");

                    // The first branch needs a successful read and a non-blank path. The second
                    // branch covers a non-blank path whose read reported not okay, and then needs
                    // IsAutocreated to be true.
                    if (attributeAccessCode.IsOkay && !string.IsNullOrWhiteSpace(autoCreatedSubPortPath))
                    {
                        // A port is created once when a path is configured; the autocreated case
                        // below only applies when this branch did not run.
                        Helper.Helper.CreateHardwareObject("Port_1", cpu, cpu, actualStartCreationSlot, autoCreatedSubPortPath);
                    }
                    else if (!string.IsNullOrWhiteSpace(autoCreatedSubPortPath) && cpu.AttributeAccess.GetAnyAttribute<bool>("IsAutocreated", new AttributeAccessCode(), false))
                    {
                        // Uses the same name, owner, slot and path as the first branch.
                        Helper.Helper.CreateHardwareObject("Port_1", cpu, cpu, actualStartCreationSlot, autoCreatedSubPortPath);
                    }
                }
            }
        }

        /// <summary>
        /// Delete unwanted hardware objects/modules and all modules above and plugged into this module on the backplane
        /// </summary>
        /// <param name="module"></param>
        /// <returns>True if successful</returns>
        private bool DeleteModule(IConfigObject module)
        {
            bool successful;
            // The flag is cleared before deleting; the delete runs as a separate action whose data
            // holds only this module's core object.
            module.AttributeAccess.SetAnyAttribute<bool>("IsUndeletable", false);
            IActionData actionDataDelete = base.HwcnBasicsFacade.CreateActionData();
            actionDataDelete.Init(HwcnBasicsFacade.FeedbackService.DefaultContext);
            actionDataDelete.AddObject(module.ConfigObject.CoreObject);

            IActionManager mgrDelete = HwcnBasicsFacade.CreateDeleteActionManager();
            // The delete manager's result is returned unchanged; the callers in this class ignore
            // it.
            successful = mgrDelete.Execute(actionDataDelete);
            return successful;
        }
    }
}
