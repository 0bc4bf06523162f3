using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ActiveBackPlane
{
    /// <summary>
    /// Auto configuration feature class for assigning device items that would occupy double width on a slot.
    /// </summary>
    [Acf("AcfModuleWidthCalculator")]
    public class AcfModuleWidthCalculator : AcfSingletonBase
    {
        #region Constant definition

        private const string c_FeedbackServiceId = "AcfActiveBackPlaneFeedback";
        private const string c_FeedBackMessageId = "CC_SLOT_OCCUPIED_BY_DOUBLE_WIDTH";
        private const string c_OldRack = "OldRack";

        #endregion

        #region Constructors

        public AcfModuleWidthCalculator(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        #endregion

        #region Acf methods

        /// <summary>
        /// Performs initialization actions when the ACF is started.
        /// </summary>
        /// <param name="acfManager">The ACF manager.</param>
        public override void InitAcf(IAcfManager acfManager)
        {
            if (acfManager == null) throw new ArgumentNullException(nameof(acfManager));
         
            base.InitAcf(acfManager);

            RegisterActions(acfManager);
        }

        /// <summary>
        /// Is invoked by the ACF manager if the HuIt was removed or if the Acf was destroyed
        /// </summary>
        /// <param name="acfManager">The ACF manager</param>        
        public override void PrepareRemove(IAcfManager acfManager)
        {
            if (acfManager == null) throw new ArgumentNullException(nameof(acfManager));

            UnRegisterActions(acfManager);
            base.PrepareRemove(acfManager);
        }

        #endregion

        #region Action handling

        /// <summary>
        /// Registers delegates for the actions <see cref="IBaseActions.CopyInit"/>, <see cref="IBaseActions.MoveInit"/>, <see cref="IBaseActions.ExchangeInit"/> and the method SetModuleDeviceItemWidth.
        /// </summary>
        /// <param name="acfManager">The ACF manager.</param>
        private void RegisterActions(IAcfManager acfManager)
        {
            // Get base actions object
            var baseActions = acfManager.BaseActions;
            if (baseActions != null)
            {
                baseActions.CopyInit += OnCopyInit;
                baseActions.MoveInit += OnMoveInit;
                baseActions.ExchangeInit += OnExchangeInit;              
                // The method name must match the one removed in UnRegisterActions, or the
                // registration outlives the feature.
                baseActions.RegisterMethod("SetModuleDeviceItemWidth", OnSetModuleDeviceItemWidth);
            }
        }

        private void UnRegisterActions(IAcfManager acfManager)
        {            
            // Get base actions object
            var baseActions = acfManager.BaseActions;
            if (baseActions != null)
            {
                // The handlers must be removed on removal so the manager holds no references to
                // this instance.
                baseActions.CopyInit -= OnCopyInit;
                baseActions.MoveInit -= OnMoveInit;
                baseActions.ExchangeInit -= OnExchangeInit;
                baseActions.UnregisterMethod("SetModuleDeviceItemWidth");              
            }
        }

        /// <summary>
        /// Handling for exchange action.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ActionInitEventArgs"/> instance containing the event data.</param>
        private void OnExchangeInit(object sender, ActionInitEventArgs e)
        {
            var exchangeData = e.ActionData as IExchangeActionData;
            if (exchangeData == null)
            {
                return;
            }

            var module = exchangeData.CurrentObject;
            // In a check-only run the exchange is validated and nothing is registered for
            // execution.
            if (e.ActionManager.IsCheckOnly)
            {
                ValidateExchange(exchangeData, module);
                return;
            }

            // Only check the move if it was not allowed by a former AcfPluggability 
            // which registered an action check method handled prior.
            if (exchangeData.ReturnCode != ActionReturnCode.NotAllowed
                && IsRelevantActionItemFound(exchangeData, ActionObjectRoles.Source | ActionObjectRoles.DeviceProxy))
            {
                // Move actions.
                e.ActionManager.RegisterForStep(5000, OnExchangeAction);
            }
        }

        /// <summary>
        /// Validates the exchange.
        /// </summary>
        /// <param name="exchangeData">The exchange data.</param>
        /// <param name="module">The module.</param>
        private void ValidateExchange(IExchangeActionData exchangeData, IConfigBase module)
        {
            var moduleRole = exchangeData.GetRoles(module);
            // Target takes precedence over DeviceProxy when the module carries both roles.
            if ((moduleRole & ActionObjectRoles.Target) != 0)
            {
                CheckActionRoleExchange(exchangeData, module, ActionObjectRoles.Target);
            }
            else if ((moduleRole & ActionObjectRoles.DeviceProxy) != 0)
            {
                CheckActionRoleExchange(exchangeData, module, ActionObjectRoles.DeviceProxy);
            }
        }

        /// <summary>
        /// Checks the action role exchange.
        /// </summary>
        /// <param name="exchangeData">The exchange data.</param>
        /// <param name="module">The module.</param>
        /// <param name="role">The role.</param>
        private void CheckActionRoleExchange(IExchangeActionData exchangeData, IConfigBase module, ActionObjectRoles role)
        {
            var actionDataExchangeItem = exchangeData.GetFirstItem(exchangeData.CurrentObject, role) as IActionDataExchangeItem;
            if (actionDataExchangeItem == null)
            {
                return;
            }

            // The exchange is judged with the type of the incoming module at the slot of the
            // module being replaced, on the rack that holds the current object.
            var isExchangeAllowed = CheckExchange(module, actionDataExchangeItem.ConfigObjectType, NavigationUtilities.GetRack(exchangeData.CurrentObject));
            // A return code above Ignored is kept, so an earlier, stronger result from another
            // check is not overwritten by this one.
            if (!isExchangeAllowed && exchangeData.ReturnCode <= ActionReturnCode.Ignored)
            {
                SetExchangeFeedbackMessage(exchangeData, c_FeedBackMessageId, null);
                exchangeData.ReturnCode = ActionReturnCode.NotAllowed;                
            }                 
        }

        /// <summary>
        /// Checks Exchange Actions.
        /// </summary>
        /// <param name="previousModule">Former module.</param>
        /// <param name="moduleObjectTypeInfo">Module object type information.</param>
        /// <param name="rack">Rack.</param>
        /// <returns>true or false</returns>
        private bool CheckExchange(IConfigBase previousModule, IConfigObjectTypeInfo moduleObjectTypeInfo, IConfigBase rack)
        {            
            IModuleRole previousModuleRole = new ModuleRole(previousModule);
            IModuleRole currentModuleRole = new ModuleRole(moduleObjectTypeInfo);
            var moduleWithCalculator = new ModuleWidthCalculator(previousModuleRole.PositionNumber, new RackRole(rack), currentModuleRole);

            return moduleWithCalculator.IsModuleExchangeAllowed(previousModuleRole);            
        }

        /// <summary>
        /// Sets Exchange feedback message
        /// </summary>
        /// <param name="actionDataItem">Action data</param>
        /// <param name="feedbackMessageId">Feedback message id</param>
        /// <param name="parameters">Error message parameters</param>
        private void SetExchangeFeedbackMessage(IActionData actionDataItem, string feedbackMessageId, string[] parameters)
        {
            actionDataItem.FeedbackContext.Log(c_FeedbackServiceId, feedbackMessageId,
                DisplayStrategy.VisibleStatusMessage,
                new MessageCellParameters(parameters: parameters));
        }

        /// <summary>
        /// Updates the device item width of a module in the given rack.
        /// </summary>
        /// <param name="methoddata">The method data.</param>
        private void OnSetModuleDeviceItemWidth(IMethodData methoddata)
        {
            // Get current object and class
            IConfigBase module = methoddata.ConfigObject;
            if (module == null) return;

            // Get target rack
            IConfigBase rack = methoddata.Arguments["Rack"] as IConfigBase;
            if (rack == null)
                return;

            IModuleRole moduleRole = new ModuleRole(module);
            var moduleWithCalculator = new ModuleWidthCalculator(moduleRole.PositionNumber, new RackRole(rack), moduleRole);
            moduleWithCalculator.UpdateDeviceItemWidth();
        }

        /// <summary>
        /// Handling for the copy action.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ActionInitEventArgs"/> instance containing the event data.</param>
        private void OnCopyInit(object sender, ActionInitEventArgs e)
        {
            // Device covers pastes into the hardware network and Proxy covers pastes into the
            // automation system.
            var actionObjectRoles = ActionObjectRoles.Device // HWn target
                             | ActionObjectRoles.Proxy;  // AS target
            RegisterActionStep(e, actionObjectRoles, 1000);
        }

        /// <summary>
        /// Handling for the move action.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ActionInitEventArgs"/> instance containing the event data.</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        private void OnMoveInit(object sender, ActionInitEventArgs e)
        {
            RegisterActionStep(e, ActionObjectRoles.Module, 1000);
        }

        /// <summary>
        /// Registers action step.
        /// </summary>
        /// <param name="e">arguments</param>
        /// <param name="actionObjectRoles">action object roles</param>
        /// <param name="actionStep">action step number</param>
        private void RegisterActionStep(ActionInitEventArgs e, ActionObjectRoles actionObjectRoles, int actionStep)
        {
            // The direct cast throws when the action data is not paste data, unlike the exchange
            // handler, which returns on a failed cast.
            var pasteData = (IPasteActionData)e.ActionData;
            CheckPasteData(e, pasteData);

            // Only check the move if it was not allowed by a former AcfPluggability 
            // which registered an action check method handled prior 
            if (pasteData.ReturnCode != ActionReturnCode.NotAllowed
                && IsRelevantActionItemFound(pasteData, actionObjectRoles))
            {
                e.ActionManager.RegisterForStep(actionStep, OnPasteActionPrepare);
            }
        }

        /// <summary>
        /// Check paste data
        /// </summary>
        /// <param name="e"> event arguments</param>
        /// <param name="pasteData"> paste Data</param>
        private void CheckPasteData(ActionInitEventArgs e, IPasteActionData pasteData)
        {
            // This check only blocks the paste during a check-only run, and only when no other
            // check has already set a result above Ignored.
            if ((e.ActionManager.IsCheckOnly) && (!CheckPasteData(pasteData)) && (pasteData.ReturnCode <= ActionReturnCode.Ignored))
            {
                pasteData.ReturnCode = ActionReturnCode.NotAllowed;                                
            }
        }

        /// <summary>
        /// Provides check operations to be done on paste Data 
        /// </summary>
        /// <param name="pasteData"> paste data</param>
        /// <returns>status of check performed</returns>
        private bool CheckPasteData(IPasteActionData pasteData)
        {            
            var currentObject = pasteData.CurrentObject;
            var actionObjectRoles = pasteData.GetRoles(currentObject);
            // The target rack is read from the first item with the current object's roles; without
            // a container there is nothing to check, so the paste is allowed.
            var targetRack = pasteData.GetFirstItem(currentObject, actionObjectRoles)?.CustomArguments["Container"] as IConfigBase;
            if (targetRack == null)
            {
                return true;
            }
                     
            // Iterate through all items of the paste Action Data and CHECK.
            for (var item = pasteData.FirstItem as IActionDataPasteItem; item != null; item = item.Next as IActionDataPasteItem)
            {
                // Items without a position number are skipped and do not block the paste.
                var positionNumber = item.CustomArguments["PositionNumber"];    
                if (positionNumber != null)
                {
                    // Convert.ToInt32 throws when the stored value cannot be converted, so a
                    // malformed position number aborts the check.
                    int slot = Convert.ToInt32(positionNumber);
                    var isAllowed = CanPlugItemInRack(slot, item, targetRack);

                    if (!isAllowed)
                    {                        
                        // The first item that does not fit rejects the whole paste; the rest are
                        // not checked.
                        return false;
                    }                                                  
                }
            }

            return true;
        }

        /// <summary>
        /// Executes auto assignment.
        /// </summary>
        /// <param name="stepno">The step no.</param>
        /// <param name="data">The data.</param>
        private void OnPasteActionPrepare(int stepno, IActionData data)
        {
            var pasteData = (IPasteActionData)data;
            var item = GetTargetActionDataPasteItem(pasteData);
            if (item != null)
            {
                var targetRack = item.CustomArguments["Container"] as IConfigBase;
                var positionNumber = item.CustomArguments["PositionNumber"];
                if (targetRack == null || positionNumber == null)
                {
                    return;
                }

                int currentSlot = Convert.ToInt32(positionNumber);
                IRackRole targetRackRole = new RackRole(targetRack);
                var currentModule = pasteData.CurrentObject;
                IModuleRole currentModuleRole = new ModuleRole(pasteData.CurrentObject);

                IModuleWidthCalculator moduleWithCalculator = new ModuleWidthCalculator(currentSlot, targetRackRole, currentModuleRole);
                // The width is updated for the pasted slot before the slot is checked, so the
                // occupancy check sees the module's final width.
                moduleWithCalculator.UpdateDeviceItemWidth();

                var previousModuleRole = GetPreviousModuleRole(pasteData);
                // Slot adjustment and parking only happen on racks with an active backplane; on
                // other racks only the width update runs.
                if (targetRackRole.IsActiveBackPlane)
                {
                    AdjustSlotNumber(targetRack, currentModule, currentModuleRole, targetRackRole, previousModuleRole,
                        moduleWithCalculator);
                }
            }
        }

        /// <summary>
        /// Gets paste action data item of target.
        /// </summary>
        /// <param name="actionData">The action data.</param>
        /// <returns>paste action data item of target</returns>
        private IActionDataPasteItem GetTargetActionDataPasteItem(IPasteActionData actionData)
        {
            // Get paste roles.
            var currentObject = actionData.CurrentObject;

            // Iterate through all items of the paste Action Data and EXECUTE.
            for (var item = actionData.FirstItem as IActionDataPasteItem; item != null; item = item.Next as IActionDataPasteItem)
            {
                var oldRack = item.CustomArguments[c_OldRack] as IConfigBase;
                var newRack = item.CustomArguments["Container"] as IConfigBase;
                // Only an item whose old and new container differ and whose target is the current
                // object counts, so a paste that stays within the same rack finds no item and the
                // whole slot handling is skipped.
                if (!ReferenceEquals(oldRack,newRack) && ReferenceEquals(item.Target, currentObject))
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Gets previous module's role.
        /// </summary>
        /// <param name="actionData">The action data.</param>
        /// <returns>previous module's role</returns>
        private IModuleRole GetPreviousModuleRole(IPasteActionData actionData)
        {
            // Get paste roles.
            var currentObject = actionData.CurrentObject;
            
            // Iterate through all items of the paste Action Data and search for the previous paste item with same source.
            IConfigBase previousModule = null;
            // The previous module is the target of the item just before the current object's item
            // in paste order; if the current object's item comes first, or no item targets it, the
            // result is the last target seen or null.
            for (var item = actionData.FirstItem as IActionDataPasteItem; item != null; item = item.Next as IActionDataPasteItem)
            {
                if (ReferenceEquals(item.Target, currentObject))
                    break;
                previousModule = item.Target;
            }

            if (previousModule == null)
                return null;

            return new ModuleRole(previousModule);
        }

        /// <summary>
        /// Adjusts slot number when copy or move module.
        /// </summary>
        /// <param name="targetRack">Target rack</param>
        /// <param name="currentModule">Current module</param>
        /// <param name="currentModuleRole">Current Module Role</param>
        /// <param name="targetRackRole">Target RackRole</param>
        /// <param name="previousModuleRole">Previous Module Role</param>
        /// <param name="moduleWithCalculator">ModuleWith calculator</param>
        private void AdjustSlotNumber(IConfigBase targetRack, IConfigBase currentModule, IModuleRole currentModuleRole,
            IRackRole targetRackRole, IModuleRole previousModuleRole, IModuleWidthCalculator moduleWithCalculator)
        {
            // When the module pasted just before this one was itself parked, this one is parked
            // too, so later modules of the same paste follow an earlier one into the unplugged
            // area instead of being fitted around it.
            if (previousModuleRole != null && previousModuleRole.IsUnplugged)
            {
                MoveToUnpluggedArea(targetRack, currentModule);
                return;
            }

            // The current module is passed in, presumably so that its own position is left out of
            // the occupied list and it does not block itself.
            var occupiedPositions = targetRackRole.GetPositionNumbersOfModulesInRack(currentModule);

            // A slot is only searched for when the assigned one is not valid; a valid slot stays
            // as pasted.
            if (!moduleWithCalculator.IsValidSlotAssigned(occupiedPositions, previousModuleRole))
            {                
                var validSlot = moduleWithCalculator.GetValidSlot(occupiedPositions, previousModuleRole);
                // A result of -1 means no free slot fits the module, so it is parked on the device
                // of the target rack instead.
                if (validSlot != -1)
                {
                    currentModuleRole.PositionNumber = validSlot;
                    return;                    
                }
                MoveToUnpluggedArea(targetRack, currentModule);                
            }
        }

        /// <summary>
        /// Moves to unplugged area.
        /// </summary>
        /// <param name="targetRack">target Rack</param>
        /// <param name="module">module to move</param>
        private void MoveToUnpluggedArea(IConfigBase targetRack, IConfigBase module)
        {
            var targetDevice = NavigationUtilities.GetDevice(targetRack);
            GeneralUtilities.MoveToParkingLot(module, targetDevice, false);
        }

        /// <summary>
        /// Executes actions for move and copy of modules on the rack.
        /// </summary>
        /// <param name="stepNo">unused step number</param>
        /// <param name="data">the action data object</param>
        private void OnExchangeAction(int stepNo, IActionData data)
        {
            // The direct cast throws when the data is not itemized, so the null check only catches
            // null data.
            var itemizedData = (IItemizedActionData)data;
            if (itemizedData != null)
            {
                // Get figure item of moved module.
                var item = itemizedData.GetFirstItem(data.CurrentObject, ActionObjectRoles.Source);
                if (item != null)
                {
                    UpdateDeviceItemWidth(item, data.CurrentObject);
                }
            }
        }

        /// <summary>
        /// Updates the device item width of modules.
        /// </summary>
        /// <param name="actionDataItem">The action data item.</param>
        /// <param name="module">The module.</param>
        private void UpdateDeviceItemWidth(IActionDataItem actionDataItem, IConfigBase module)
        {
            // Get target
            var rack = actionDataItem.CustomArguments["Container"] as IConfigBase;
            // Without a container argument the width is left unchanged.
            if (rack == null)
                return;
            IModuleRole moduleRole = new ModuleRole(module);
            var moduleWithCalculator = new ModuleWidthCalculator(moduleRole.PositionNumber, new RackRole(rack), moduleRole);
            moduleWithCalculator.UpdateDeviceItemWidth();
        }

        /// <summary>
        /// Determines whether a relevant action item (depending on the specified object roles) is found in the action data.
        /// </summary>
        /// <param name="actionData">The action data.</param>
        /// <param name="requiredActionObjectRoles">Object roles of interest.</param>
        /// <returns>True if an action item could be found, false otherwise.</returns>
        private bool IsRelevantActionItemFound(IItemizedActionData actionData, ActionObjectRoles requiredActionObjectRoles)
        {
            // Get relevant item from move data
            IActionDataItem item = null;
            if (actionData != null)
            {
                var actionObjectRoles = actionData.GetRoles(actionData.CurrentObject);
                // When the current object lacks the required roles, each root object is tried; the
                // last root with a matching role decides the result, so a match earlier in the
                // loop can be replaced by null.
                if ((actionObjectRoles & requiredActionObjectRoles) != 0)
                {
                    item = actionData.GetFirstItem(actionData.CurrentObject, actionObjectRoles);
                }
                else
                {
                    // Check every single root object
                    foreach (ICoreObject rootObject in actionData.GetRootObjects(actionData.CurrentObject.CoreObject))
                    {
                        var configObject = actionData.CurrentObject.HwcnBasicsFacade.GetConfigObject(rootObject);
                        if (configObject != null)
                        {
                            actionObjectRoles = actionData.GetRoles(configObject);
                            if ((actionObjectRoles & requiredActionObjectRoles) != 0)
                            {
                                item = actionData.GetFirstItem(configObject, actionObjectRoles);
                            }
                        }
                    }
                }
            }

            return item != null;
        }

        private bool CanPlugItemInRack(int positionNumber, IActionDataPasteItem item, IConfigBase rack)
        {
            // The source of the paste item is checked, because the target does not exist yet
            // during the check-only run.
            var device = item.Source;
            IModuleRole moduleRole = new ModuleRole(device);
            IRackRole rackRole = new RackRole(rack);
            var moduleWithCalculator = new ModuleWidthCalculator(positionNumber, rackRole, moduleRole);

            return moduleWithCalculator.IsModuleAllowed();            
        }

        #endregion

    }
}
