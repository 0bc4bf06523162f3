/*
 * Keeps the onboard interface submodules of a CPU consistent with where that CPU sits when it is
 * copied, moved or deleted. InitAcf hooks the CopyInit, MoveInit and DeleteInit events of the
 * manager's base actions, and PrepareRemove unhooks the same three. The handlers register later
 * action steps; the copy and delete steps act only when the cached rack is an S7mEC rack. Those
 * steps either reset each CPU interface submodule's OnBoardCpAssigment to 0, or, after a copy, set
 * it to 0x2 and repoint the views of its linked ports, calling the OnBoardCpAssignment method
 * after each successful write. Leftover interface elements on the rack are deleted through
 * separate delete actions.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.S7mEC
{
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Diagnostics;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    /// <summary>
    /// AcfS7mECCPU
    /// </summary>
    [Acf("AcfS7mECCPU", 11, 0, 0, 0)]
    internal class AcfS7mECCPU : AcfBase
    {
        /// <summary>
        /// Full subtype string of the CPU; OnCopyInit and OnDeletePreDelete compare the whole
        /// Subtype.ToString() against it, so a partial match does not count.
        /// </summary>
        private const string CpuS7mEcSubtype = "PC.CPU.S7mEC";
        /// <summary>
        /// Cache behind Rack; it stays null until a lookup returns a rack.
        /// </summary>
        private IConfigObject m_Rack;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acfInfo">Acf info struct.</param>
        public AcfS7mECCPU(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        /// <summary>
        /// Gets the config object for this ACF.
        /// </summary>
        public IConfigBase ConfigObject { get; private set; }

        /// <summary>
        /// Returns the IConfigObject for the rack of the CPU - per default CR_0.0.
        /// </summary>
        public IConfigObject Rack
        {
            get
            {
                // Looks the rack up through ConfigObject on first use and caches it; a null result
                // is not cached, so the lookup repeats until one is found. ConfigObject must
                // already be set by InitAcf when this runs.
                return this.m_Rack ?? (this.m_Rack = this.ConfigObject.GetRack());
            }
        }

        /// <summary>
        /// Yields the rack's config object only when IsS7mEC holds for that rack, else null; the
        /// delete and copy steps return early on null, so they do nothing for CPUs on other racks.
        /// </summary>
        private IConfigBase S7mEC
        {
            get
            {
                if (this.Rack != null)
                {
                    if (!IsS7mEC(this.Rack.ConfigObject.CoreObject))
                    {
                        return null;
                    }

                    return this.Rack.ConfigObject;
                }

                return null;
            }
        }

        /// <inheritdoc/>
        public override void InitAcf(IAcfManager acfManager)
        {
            base.InitAcf(acfManager);
            // Stored before anything reads Rack, S7mEC or the subtype, all of which go through
            // ConfigObject.
            this.ConfigObject = acfManager.ConfigObject;
            // Each subscription here has a matching removal in PrepareRemove.
            acfManager.BaseActions.CopyInit += this.OnCopyInit;
            acfManager.BaseActions.MoveInit += this.OnMoveInit;
            acfManager.BaseActions.DeleteInit += this.OnDeleteInit;
        }

        /// <inheritdoc/>
        public override void PrepareRemove()
        {
            // The manager is read through ConfigObject before base.PrepareRemove runs; the three
            // removals must mirror the subscriptions in InitAcf or the handlers stay attached.
            var acfManager = this.ConfigObject.AcfManager;
            base.PrepareRemove();
            acfManager.BaseActions.CopyInit -= this.OnCopyInit;
            acfManager.BaseActions.MoveInit -= this.OnMoveInit;
            acfManager.BaseActions.DeleteInit -= this.OnDeleteInit;
        }

        private void OnCopyInit(object sender, ActionInitEventArgs eventArgs)
        {
            // check if the item is a CPU S7mEC => then it needs special support during Copy
            if (Siemens.Welrator.HwConfiguration.Basics.Utilities.Subtype.Get(this.ConfigObject).ToString() == CpuS7mEcSubtype)
            {
                // Only the S7mEC CPU subtype gets the copy finalize step; that step still checks
                // the rack itself.
                eventArgs.ActionManager.RegisterForStep(9100, this.OnCopyFinalizeWinAC);
            }
        }

        private void OnMoveInit(object sender, ActionInitEventArgs eventArgs)
        {
            // Only paste-style action data is handled; other move data leaves the submodules
            // untouched.
            var data = eventArgs.ActionData as Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IPasteActionData;

            if (data == null)
            {
                return;
            }

            // Item for the CPU, or for one of its root objects, that acts as Parent in this move;
            // see FindRelevantActionDataItem.
            var item = this.FindRelevantActionDataItem(data, ActionObjectRoles.Parent);

            // Nothing is changed or registered during a check-only run or when no parent item
            // exists.
            if (eventArgs.ActionManager.IsCheckOnly || item == null)
            {
                return;
            }

            var device = this.ConfigObject.GetDevice();
            // Case of a move within its own device, where the new parent has the device's id. Any
            // other case, including a null NewParent, goes to the else branch, which resets the
            // assignment and registers the finalize step.
            if ((data.NewParent != null) && (device != null) && (data.NewParent.CoreObject.Id == device.CoreObject.Id))
            {
                // With no Container argument, the submodules are reset to the rack assignment at
                // once and no finalize step is registered.
                if (item.CustomArguments["Container"] == null)
                {
                    this.AssignCpuSubModuletoRack();
                    return;
                }

                // With a Container argument, finalize is registered only while the CPU is at the
                // parking place; OnMoveFinalize then acts only once it has left it.
                if (this.ConfigObject.IsAtParkingPlace())
                {
                    eventArgs.ActionManager.RegisterForStep(9000, this.OnMoveFinalize);
                }
            }
            else
            {
                this.AssignCpuSubModuletoRack();
                eventArgs.ActionManager.RegisterForStep(9000, this.OnMoveFinalize);
            }
        }

        private void OnMoveFinalize(int stepno, IActionData data)
        {
            // A CPU still at the parking place keeps its interfaces; otherwise the leftovers on
            // the rack are deleted.
            if (!this.ConfigObject.IsAtParkingPlace())
            {
                this.DeleteAnyRemainingInterfaces(data as Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IPasteActionData);
            }
        }

        /// <summary>
        /// Returns the current object's own first item if its roles match. Otherwise it searches
        /// the config objects of the current object's root objects and skips roots that map to no
        /// config object; when several match, the item from the last one in the loop is kept. Null
        /// action data or no match gives null.
        /// </summary>
        private IActionDataItem FindRelevantActionDataItem(IItemizedActionData actionData, ActionObjectRoles requiredActionObjectRoles)
        {
            IActionDataItem item = null;
            if (actionData != null)
            {
                ActionObjectRoles actionObjectRole = actionData.GetRoles(actionData.CurrentObject);
                // Roles are flags, so any shared bit counts as a match, e.g. Parent | PastedObject
                // tested against Parent.
                if ((actionObjectRole & requiredActionObjectRoles) == 0)
                {
                    foreach (var coreObject in actionData.GetRootObjects(actionData.CurrentObject.CoreObject))
                    {
                        var parent = actionData.CurrentObject.HwcnBasicsFacade.GetConfigObject(coreObject);
                        {
                            if (parent != null)
                            {
                                actionObjectRole = actionData.GetRoles(parent);
                                if ((actionObjectRole & requiredActionObjectRoles) != 0)
                                {
                                    item = actionData.GetFirstItem(parent, actionObjectRole);
                                }
                            }
                        }
                    }
                }
                else
                {
                    item = actionData.GetFirstItem(actionData.CurrentObject, actionObjectRole);
                }
            }

            return item;
        }

        private void OnDeleteInit(object sender, ActionInitEventArgs e)
        {
            // Registered for every delete; the step itself decides whether anything is done.
            e.ActionManager.RegisterForStep(1000, this.OnDeletePreDelete);
        }

        private void OnDeletePreDelete(int stepno, IActionData data)
        {
            // Temporary contexts and CPUs not on an S7mEC rack are left alone.
            if (this.ConfigObject.HwcnBasicsFacade.IsTemporaryContext || this.S7mEC == null)
            {
                return;
            }

            if (Siemens.Welrator.HwConfiguration.Basics.Utilities.Subtype.Get(this.ConfigObject).ToString() == CpuS7mEcSubtype)
            {
                // Before the deletion, the interface submodules are given back to the rack
                // assignment (0).
                this.AssignCpuSubModuletoRack();
            }
        }

        /// <summary>
        /// The order matters: leftover interfaces are removed first, then the submodules are set to
        /// 0x2 and refreshed, and then their ports get the new view description.
        /// </summary>
        private void OnCopyFinalizeWinAC(int sequenceNumber, IActionData data)
        {
            if (this.ConfigObject.HwcnBasicsFacade.IsTemporaryContext || this.S7mEC == null)
            {
                return;
            }

            this.DeleteAnyRemainingInterfaces(data as Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IPasteActionData);
            this.AssignCpuSubModuletoWinAC();
            this.UpdatePortsForCpuSubModule();
        }

        private void DeleteAnyRemainingInterfaces(Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IPasteActionData data)
        {
            // The current object must be the parent or the pasted object itself; any other role
            // returns without deleting.
            const ActionObjectRoles pasteableRoles = ActionObjectRoles.Parent | ActionObjectRoles.PastedObject;
            if (data == null)
            {
                return;
            }

            var roles = data.GetRoles(data.CurrentObject);
            if ((roles & pasteableRoles) == 0)
            {
                return;
            }

            // Walks the rack of the current action object, not the cached Rack, and deletes each
            // element whose SubType is exactly "PC.Interface".
            foreach (IConfigBase element in data.CurrentObject.GetRack().GetElements())
            {
                if (Siemens.Welrator.HwConfiguration.Basics.Utilities.Subtype.Get(element).SubType == "PC.Interface")
                {
                    // IsUndeletable is cleared first, then each element is deleted in its own
                    // action.
                    SetUndeletableFlag(element, false);
                    DeleteConfigObject(element);
                }
            }
        }

        private void SetUndeletableFlag(IConfigBase configObject, bool value)
        {
            if (configObject == null)
            {
                return;
            }

            // Null objects are ignored, and the result of the write is not checked.
            configObject.AttributeAccess.SetAnyAttribute("IsUndeletable", value);
        }

        /// <summary>
        /// Runs a separate delete action for one object with the facade's default feedback context,
        /// apart from the action that is currently executing.
        /// </summary>
        private void DeleteConfigObject(IConfigBase configObject)
        {
            if (configObject == null)
            {
                return;
            }

            var hwcnBasicsFacade = configObject.HwcnBasicsFacade;
            var actionData = hwcnBasicsFacade.CreateActionData();
            actionData.Init(hwcnBasicsFacade.FeedbackService.DefaultContext);
            actionData.AddObject(configObject.CoreObject);
            hwcnBasicsFacade.CreateDeleteActionManager().Execute(actionData);
        }

        private void AssignCpuSubModuletoWinAC()
        {
            // Walks the CPU's submodules, as AssignCpuSubModuletoRack does.
            foreach (IConfigBase configObject in this.ConfigObject.GetSubModules())
            {
                // On CPU S7mEC a CP 1616 onboard interface is preplugged per default
                // This is a copied module => set the parameter "OnBoardCpAssigment" to preplugged
                if (IsCpuSubModuleInterface(configObject.CoreObject))
                {
                    // The refresh runs only if the write reports okay; after a failed write the
                    // assignment method is not called.
                    if (configObject.AttributeAccess.SetAnyAttribute("OnBoardCpAssigment", (uint)0x2).IsOkay)
                    {
                        this.RefreshCpAssignment(configObject);
                    }
                }
            }
        }

        /// <summary>
        /// Calls the "OnBoardCpAssignment" method on the submodule itself through its base actions,
        /// after its OnBoardCpAssigment attribute was written; cp must be an IConfigObject for the
        /// cast to succeed.
        /// </summary>
        private void RefreshCpAssignment(IConfigBase cp)
        {
            var methodData = this.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.ConfigObject = (IConfigObject)cp;
            methodData.Name = "OnBoardCpAssignment";
            cp.BaseActions.CallMethod(methodData);
        }

        private void UpdatePortsForCpuSubModule()
        {
            // Uses the same filter as the assignment walks: only submodules for which
            // IsCpuSubModuleInterface holds.
            foreach (IConfigBase configObject in this.ConfigObject.GetSubModules())
            {
                if (IsCpuSubModuleInterface(configObject.CoreObject))
                {
                    foreach (IConfigObject linkedObject in configObject.LinkAccess.GetLinkedObjects(Siemens.Welrator.HwConfiguration.Model.DeviceItemData.Elements, null))
                    {
                        // Every element linked to the interface submodule gets the same fixed view
                        // description path.
                        linkedObject.AttributeAccess.SetAnyAttribute("ViewDescription", @"PC\\SUBMODULES\\CPU\\IE\\_global\\EC31_WinAC_Sub_PNIO.vd.xml");
                    }
                }
            }
        }

        private void AssignCpuSubModuletoRack()
        {
            foreach (IConfigBase configObject in this.ConfigObject.GetSubModules())
            {
                if (IsCpuSubModuleInterface(configObject.CoreObject))
                {
                    // Writes 0 here, against 0x2 in AssignCpuSubModuletoWinAC; the refresh follows
                    // only on success.
                    if (configObject.AttributeAccess.SetAnyAttribute("OnBoardCpAssigment", 0u).IsOkay)
                    {
                        this.RefreshCpAssignment(configObject);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the given device item is a PC interface.
        /// </summary>
        public static bool IsWindowsOnly(Siemens.Automation.ObjectFrame.ICoreObject deviceItem)
        {
            // A null device item or a missing subtype gives false; only an exact "PC.Interface"
            // subtype string gives true.
            if (deviceItem == null)
            {
                return false;
            }

            var subtype = Siemens.Welrator.HwConfiguration.Basics.Utilities.Subtype.Get(deviceItem);
            if (subtype == null)
            {
                return false;
            }

            return subtype.ToString() == "PC.Interface";
        }

        /// <summary>
        /// Checks if in the current context an S7mEC is present
        /// </summary>
        /// <param name="deviceItem">Device item to check.</param>
        public static bool IsS7mEC(Siemens.Automation.ObjectFrame.ICoreObject deviceItem)
        {
            if (deviceItem == null)
            {
                return false;
            }

            var subtype = Siemens.Welrator.HwConfiguration.Basics.Utilities.Subtype.Get(deviceItem);
            if (subtype == null)
            {
                return false;
            }

            // Only the subtype part at index 2 is compared, so the rest of the subtype can differ.
            return subtype.GetPart(2) == "S7mEC";
        }

        /// <summary>
        /// Checks, if the given deviceItem is an CPU submodule.
        /// </summary>
        public static bool IsCpuSubModuleInterface(Siemens.Automation.ObjectFrame.ICoreObject deviceItem)
        {
            if (deviceItem == null)
            {
                return false;
            }

            var subtype = Siemens.Welrator.HwConfiguration.Basics.Utilities.Subtype.Get(deviceItem);
            if (subtype == null)
            {
                return false;
            }

            // Exact match on the whole subtype string; it picks the submodules whose assignment
            // gets rewritten.
            return subtype.ToString() == "PC.CPU.Interface";
        }
    }
}
