using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.IM;
using ConfigOperationalMode = Siemens.Welrator.HwConfiguration.Basics.Basics.OperationalModes;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ConsistencyCheck
{
    [Acf("AcfConsistencyCheckET200SP", 12, 0, 0, 0)]
    internal class AcfConsistencyCheckET200SP : AcfBase
    {
        /// <summary>
        /// Set in InitAcf. Every check and slot action reads this rack.
        /// </summary>
        IConfigBase m_RackConfig;

        /// <summary>
        /// Carries the main rack from the delete Prepare step to the Complete step.
        /// </summary>
        IConfigBase m_MainRack;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acfInfo">acf info.</param>
        public AcfConsistencyCheckET200SP(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        #region public methods

        /// <summary>
        /// Call by Framework after AcfMenager creation.
        /// </summary>
        /// <param name="mgr">
        /// created AcfManager
        /// </param>
        public override void InitAcf(IAcfManager mgr)
        {
            // Returning before base.InitAcf leaves nothing subscribed or registered for a null
            // manager.
            if (null == mgr) return;

            base.InitAcf(mgr);

            IBaseActions baseActions = AcfManager.BaseActions;
            m_RackConfig = mgr.ConfigObject;

            if (null != baseActions)
            {
                // Each subscription here must be removed in PrepareRemove with the same handler,
                // or the ACF keeps receiving actions after removal.
                baseActions.CopyInit += this.CopyInit;
                baseActions.MoveInit += this.MoveInit;
                baseActions.DeleteInit += this.DeleteInit;


                this.RegisterForBaseActions();
            }
        }

        /// <summary>
        /// Called by the Framework for every active ACF before an ACF is removed.
        /// In this method, the ACF should do all the tasks in order to move to an (mostly) inactive state.
        /// </summary>
        public override void PrepareRemove()
        {
            base.PrepareRemove();

            IBaseActions baseActions = AcfManager.BaseActions;
            if (null != baseActions)
            {
                baseActions.CopyInit -= this.CopyInit;
                baseActions.MoveInit -= this.MoveInit;
                baseActions.DeleteInit -= this.DeleteInit;

                this.UnregisterForBaseActions();
            }
        }

        #endregion

        #region helper methods

        /// <summary>
        /// Registers instance methods as internal multicast method at the base actions of the acf's config object.
        /// </summary>
        private void RegisterForBaseActions()
        {
            IBaseActions baseActions = AcfManager.BaseActions;

            if (null != baseActions)
            {

                // Registration and unregistration must use the same name, priority and method, or
                // the method stays registered.
                baseActions.RegisterMulticastMethod("PrepareCheckConsistency", MulticastPriority.RackConsistencyCheck, this.AssureServerModuleIsPlugged);
                baseActions.RegisterMulticastMethod("CheckConsistency", MulticastPriority.AfterStandard, this.MulticastMethodCheckConsistency);
            }
        }

        /// <summary>
        /// Unregisters instance methods as internal multicast method at the base actions of the acf's config object.
        /// </summary>
        private void UnregisterForBaseActions()
        {
            IBaseActions baseActions = AcfManager.BaseActions;
            if (null != baseActions)
            {
                baseActions.UnregisterMulticastMethod("PrepareCheckConsistency", MulticastPriority.RackConsistencyCheck, this.AssureServerModuleIsPlugged);
                baseActions.UnregisterMulticastMethod("CheckConsistency", MulticastPriority.AfterStandard, this.MulticastMethodCheckConsistency);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when a copy action is executed on a rack
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void CopyInit(object sender, ActionInitEventArgs e)
        {
            // Copy needs no Prepare step. Renumbering happens once, at Complete.
            e.ActionManager.RegisterForStep((int)ActionStep.Complete, this.OnCopyOrMoveFinalize);
        }

        /// <summary>
        /// Called when a Move action is executed on a rack.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void MoveInit(object sender, ActionInitEventArgs e)
        {
            // Move renumbers twice. At Prepare the slots are reassigned from the container link
            // the object has before the move, and at Complete the same finalize as copy runs.
            e.ActionManager.RegisterForStep((int)ActionStep.Prepare, this.OnMoveOrDelete);
            e.ActionManager.RegisterForStep((int)ActionStep.Complete, this.OnCopyOrMoveFinalize);
        }

        /// <summary>
        /// Delete event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void DeleteInit(object sender, ActionInitEventArgs e)
        {
            // Delete is split across two steps that share m_MainRack. Prepare records the main
            // rack while the links still exist, and Complete renumbers it and clears the field.
            e.ActionManager.RegisterForStep((int)ActionStep.Prepare, this.OnDeletePreDelete);
            e.ActionManager.RegisterForStep((int)ActionStep.Complete, this.OnDeletePostDelete);
        }

        #endregion


        /// <summary>
        /// Ensures that each Main Rack has a ET 200SP Server.
        /// </summary>
        /// <param name="methodData">Method data</param>
        private void AssureServerModuleIsPlugged(IMethodData methodData)
        {
            ET200spHelper.AssureServerModuleIsPlugged(m_RackConfig);
        }


        /// <summary>
        /// Call of all Consistency Check for rack
        /// </summary>
        /// <param name="methodData">Method data</param>
        private void MulticastMethodCheckConsistency(IMethodData methodData)
        {
            // While the config is in upgrade mode no checks run. The bitwise test also skips when
            // other mode flags are set alongside Upgrade.
            if (((ConfigOperationalMode)AcfManager.ConfigObject.OperationalMode & ConfigOperationalMode.Upgrade) != 0)
            {
                return;
            }

            // The checks run only when this ACF's config object is a rack.
            if (DeviceItemType.Get(AcfManager.ConfigObject).Rack)
            {
                var checkConsistencyMethodData = methodData as ICheckConsistencyMethodData;
                ConsistencyCheckET200SP(checkConsistencyMethodData);
                CheckConsistencyForSender(checkConsistencyMethodData);
                CheckConsistencyForReceiver(checkConsistencyMethodData);
                CheckConsistencyForHeadModule(checkConsistencyMethodData);
            }
        }

        /// <summary>
        /// Call of all Consistency Check for rack
        /// </summary>
        /// <param name="methodData">Method data</param>
        private void ConsistencyCheckET200SP(ICheckConsistencyMethodData methodData)
        {
            if (DeviceItemType.Get(m_RackConfig).Rack)
            {
                CheckConsistencyForInvalid(methodData);
            }
        }

        /// <summary>
        /// Consistency Check for Sender and Server module
        /// </summary>
        /// <param name="methodData">Method data</param>
        private void CheckConsistencyForSender(ICheckConsistencyMethodData methodData)
        {
            // Only a main rack in a device with more than one rack needs a sender IM. A lone main
            // rack is never reported.
            if (ET200spHelper.IsMainRack(m_RackConfig) && ET200spHelper.GetRackCountFromDevice(m_RackConfig) > 1)
            {
                if (!IsImFound(m_RackConfig))
                {
                    SetCheckConsistencyMessage(methodData, "CC_IM_SENDER_NOT_FOUND_IN_MAIN_RACK");
                }
            }
        }

        /// <summary>
        /// Consistency Check for Receiver and Server module
        /// </summary>
        /// <param name="methodData">Method data</param>
        private void CheckConsistencyForReceiver(ICheckConsistencyMethodData methodData)
        {
            // Every expansion rack needs a receiver IM, whatever the rack count.
            if (!ET200spHelper.IsMainRack(m_RackConfig))
            {
                if (!IsImFound(m_RackConfig))
                {
                    string rackName = this.m_RackConfig.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty);
                    SetCheckConsistencyMessage(methodData, "CC_IM_RECEIVER_NOT_FOUND_IN_EXPANSION_RACK", rackName);
                }
            }
        }

        /// <summary>
        /// Consistency Check for head module
        /// </summary>
        /// <param name="methodData">Method data</param>
        private void CheckConsistencyForHeadModule(ICheckConsistencyMethodData methodData)
        {
            if (DeviceItemType.Get(m_RackConfig).Rack)
            {
                var modules = this.m_RackConfig.GetModulesOfRack();
                foreach (IConfigBase item in modules)
                {
                    if (!DeviceItemType.IsHeadmodule(item))
                        continue;

                    AttributeAccessCode attributeCode = new AttributeAccessCode();
                    bool isExpansionSupported = item.AttributeAccess.GetAnyAttribute<bool>("IsExtensionRackSupported", attributeCode, false);
                    // If the attribute cannot be read, the remaining modules are not checked and
                    // no message is set.
                    if(!attributeCode.IsOkay)
                        return;

                    if (!isExpansionSupported && ET200spHelper.GetRackCountFromDevice(m_RackConfig) > 1)
                    {
                        string rackName = item.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty);
                        SetCheckConsistencyMessage(methodData, "CC_HEADMODULE_NOT_SUPPORT_EXPANSION_RACK", rackName);
                        // At most one message per rack, even with several head modules.
                        return;
                    }
                }
            }

        }

        /// <summary>
        /// Check the module Configurations.
        /// </summary>
        private bool IsImFound(IConfigBase rack)
        {
            // A null rack counts as having no IM, so callers report the missing IM.
            if (null == rack) return false;
                
            // True if any directly linked element is an IM. An empty collection gives false.
            var linkedContainers = rack.ConfigObject.LinkAccess.GetObjectCollection((int)HWObjectData.Elements);
            var imFound = false;
            foreach (IConfigBase device in linkedContainers)
            {
                if (DeviceItemType.Get(device).IM) 
                {
                    imFound = true;
                }   
            }
            return imFound;
        }

        /// <summary>
        /// Check the Slots limit.
        /// </summary>
        private void CheckConsistencyForInvalid(ICheckConsistencyMethodData methodData)
        {
            // Any position still holding the "?" marker counts as unassigned and triggers the
            // slot-limit check.
            if (this.m_RackConfig.AttributeAccess.GetAnyAttribute<string>("PositionNumberMapping", new AttributeAccessCode(), string.Empty).Contains(@"?"))
            {
                var imModule = ET200spHelper.GetImModule(m_RackConfig);
                if (imModule == null)
                    return;

                var imModuleChain = ET200spHelper.GetImModuleChain(imModule, true);
                if (imModuleChain.Count < 1)
                    return;
                // The message is raised only when the last IM of the chain sits in a main rack, so
                // a rack not yet tied to a main rack is not reported.
                if (ET200spHelper.IsMainRack(imModuleChain.LastOrDefault().AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container)))
                {
                    SetCheckConsistencyMessage(methodData, "CC_NO_OF_SLOTS_EXCEEDING_MAX_SLOTS");
                }
            }
        }


        /// <summary>
        /// Sets the Position Number and Slot Numbers on paste operation of the rack
        /// </summary>
        private void RackPasteAction(IConfigBase rack)
        {
            if (null == rack || DeviceItemType.Get(rack).Rack == false)
            {
                return;
            }
            // Only a pasted expansion rack has its position mapping reset. Main racks and non-rack
            // objects keep theirs.
            if (ET200spHelper.IsMainRack(rack))
            {
                return;
            }
            // The attribute must have the form "start-end" with invariant-culture integers.
            // Otherwise the split leaves too few parts or Convert.ToInt32 throws.
            var availableNumbers = rack.AttributeAccess.GetAnyAttribute<string>("AvailablePositionNumbers", new AttributeAccessCode(), string.Empty).Split('-');
            int startValue = Convert.ToInt32(availableNumbers[0], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            int endValue = Convert.ToInt32(availableNumbers[1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat);

            //Reinitializing the PositionNumber Mapping
            string val = "";
            // Each position from start to end gets the "?" marker, so "5-7" gives "5;?|6;?|7;?|".
            // The marker is the one CheckConsistencyForInvalid looks for.
            for (int i = startValue; i <= endValue; i++)
            {
                val = val + (i.ToString() + ";?|");
            }
            rack.AttributeAccess.SetAnyAttribute("PositionNumberMapping", val);

        }


        /// <summary>
        /// Called on Copy and Move operations to perform slot actions.
        /// </summary>
        /// <param name="step">Step parameter</param>
        /// <param name="data">Action data</param>
        private void OnCopyOrMoveFinalize(int step, IActionData data)
        {
            IConfigBase currentObject = data.CurrentObject;
            string subType = currentObject.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), string.Empty);
            IConfigBase currentRack = null;
            // The subtype is matched by substring, so every subtype containing "Servermodule"
            // takes this path. Other objects fall through to the rack check.
            if (subType.Contains("Servermodule"))
            {
                string pos = "";
                string serverPosNumber = ET200spHelper.GetServerSlotPositionNumber(currentObject);
                IConfigBase configBase = currentObject.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                // A server module with no container has the main rack found through
                // GetMainRackInParkingLot renumbered with GetTotalSlots(null).
                if (configBase == null)
                {
                    IConfigBase mainrack = ET200spHelper.GetMainRackInParkingLot(null,currentObject);
                    int total = ET200spHelper.GetTotalSlots(null);
                    ET200spHelper.AssignSlotNumberForRack(mainrack, null, null, total);
                    return;
                }
                var head = ET200spHelper.GetImModule(configBase);

                // In a main rack the server's own position number is the start position for
                // numbering.
                if (ET200spHelper.IsMainRack(configBase))
                {
                    pos = serverPosNumber;
                    currentRack = configBase;
                }
                else
                {
                    var chain = ET200spHelper.GetImModuleChain(head, true);

                    // An empty chain, or one whose last IM is not in a main rack, means this rack
                    // is not linked to a main rack. It is then numbered on its own from the
                    // server's position with 0 slots, and the main rack comes from GetMainRack.
                    if (chain.Count < 1 || !ET200spHelper.IsMainRack(chain.LastOrDefault().AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container)))
                    {
                        currentRack = ET200spHelper.GetMainRack(configBase);
                        ET200spHelper.AssignSlotNumberForRack(configBase, null, serverPosNumber, 0);
                        
                    }
                    else
                    {
                        // Otherwise the main rack is the container of the last IM in the chain.
                        currentRack = chain.LastOrDefault().AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                    }

                    // The start position is taken from the server in the main rack. It stays empty
                    // when that rack has no server.
                    var server = ET200spHelper.GetServerModuleFromRack(currentRack);
                    if (server != null)
                    {
                        pos = ET200spHelper.GetServerSlotPositionNumber(server);
                    }
                    chain = null;
                }

                int slots=ET200spHelper.GetTotalSlots(currentRack);
                ET200spHelper.AssignSlotNumberForRack(currentRack, null, pos, slots);
                // The delete/disconnect pass runs only when a main rack was found.
                if (currentRack != null)
                {
                    ET200spHelper.AssignSlotsOnDeleteOrDisconnect(currentRack);
                }
            }
            else if (DeviceItemType.Get(currentObject).Rack)
            {
                this.RackPasteAction(currentObject);
            }
        }

        /// <summary>
        /// Called for Prepare phase of move action.This method is to assign new slot numbers while move
        /// </summary>
        /// <param name="step">step is to specify the stage of actions</param>
        /// <param name="data">Action data which contains current object</param>
        private void OnMoveOrDelete(int step, IActionData data)
        {
            this.AssignSlotNumbersOnMoveOrDelete(data);
        }

        /// <summary>
        /// Called for Prepare phase of delete action.This method is to assign new slot numbers while delete
        /// </summary>
        /// <param name="step">step is to specify the stage of actions</param>
        /// <param name="data">Action data which contains current object</param>
        private void OnDeletePreDelete(int step, IActionData data)
        {
            IConfigBase currentObject = data.CurrentObject;
            string subType = currentObject.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), string.Empty);

            if (subType.Contains("Servermodule"))
            {
                this.AssignSlotNumbersOnMoveOrDelete(data);
                IConfigBase currentRack = currentObject.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                if (currentRack == null)
                    return;
                if (ET200spHelper.IsMainRack(currentRack))
                {
                    int slots = ET200spHelper.GetTotalSlots(currentRack);
                    ET200spHelper.AssignSlotNumberForRack(currentRack, null, null, slots);
                    // The main rack is remembered for OnDeletePostDelete, which runs in the
                    // Complete step.
                    m_MainRack = currentRack;
                }
                else
                {
                    this.GetMainRackFromCurrentRack(currentRack);
                }
            }
            else if (DeviceItemType.Get(currentObject).Rack)
            {
                IConfigBase head = ET200spHelper.GetImModule(currentObject);

                if (ET200spHelper.IsMainRack(currentObject))
                {
                    ET200spHelper.AssignSlotNumbersForRackChain(head, null, 0);
                }
                else
                {
                    this.GetMainRackFromCurrentRack(currentObject);
                }
            }
            else if (Subtype.Get(currentObject).IMSend)
            {
                // The sender heads the chain of racks it drives. Every other element is marked
                // invalid, and Remove drops the sender itself if the chain contains it.
                var imModuleChain = ET200spHelper.GetImModuleChain(currentObject, false);
                imModuleChain.Remove(currentObject);
                ET200spHelper.AssignInvalidForAllRack(imModuleChain);

            }
            else if (Subtype.Get(currentObject).IMReceive)
            {
                IConfigBase currentRack = currentObject.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                this.GetMainRackFromCurrentRack(currentRack);
                // A rack losing its receiver is numbered on its own from its own server's
                // position, with 0 slots.
                string posNumber = ET200spHelper.GetServerSlotPositionNumber(ET200spHelper.GetServerModuleFromRack(currentRack));

                ET200spHelper.AssignSlotNumberForRack(currentRack, null, posNumber, 0);

            }
        }

        /// <summary>
        /// Assigning new slot number for rack when move or delete is performed
        /// </summary>
        private void AssignSlotNumbersOnMoveOrDelete(IActionData data)
        {
            IConfigBase currentObject = data.CurrentObject;
            if (currentObject == null)
            {
                return;
            }
            string subType = currentObject.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), string.Empty);
            if (subType.Contains("Servermodule"))
            {
                IConfigBase currentRack = currentObject.AcfManager.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
                // A server in a main rack, or one with no container, needs no renumbering here.
                if (currentRack == null || ET200spHelper.IsMainRack(currentRack))
                {
                    return;
                }
                IConfigBase head = ET200spHelper.GetImModule(currentRack);

                IList<IConfigBase> chain = ET200spHelper.GetImModuleChain(head, true);
                // A rack is renumbered on its own only when it has no IM or its chain has a single
                // element, meaning it is not linked to other racks.
                if (head == null || chain.Count == 1)
                    ET200spHelper.AssignSlotNumberForRack(currentRack, null, null,0);
                chain = null;
            }
        }


        /// <summary>
        ///  Gets main rack from the given current rack
        /// </summary>
        private void GetMainRackFromCurrentRack(IConfigBase currentRack)
        {
            IConfigBase mainRack = ET200spHelper.GetMainRack(currentRack);

            if (mainRack == null)
            {
                return;
            }
            this.m_MainRack = mainRack;
        }

        /// <summary>
        /// Posts action for delete operation
        /// </summary>
        private void OnDeletePostDelete(int step, IActionData data)
        {
            // The field is null when Prepare found no main rack, and then nothing is renumbered.
            // It is reset afterwards so a later delete does not reuse this rack.
            if (m_MainRack != null)
            {
                ET200spHelper.AssignSlotsOnDeleteOrDisconnect(m_MainRack);
                if (DeviceItemType.Get(data.CurrentObject).Rack)
                {
                    // Rack position numbers are reassigned only when the deleted object was a
                    // whole rack. Module deletes renumber slots only.
                    ET200spHelper.ReassignRackPositionNumberInDelete(m_MainRack);
                }
                m_MainRack = null;
            }

        }


        /// <summary>
        /// This method is used to set Consistency Check messages.
        /// It will set the messages in error module.
        /// </summary>
        /// <param name="data">ICheckConsistencyMethodData data.</param>
        /// <param name="messageId">message id.</param>
        /// <param name="parameters">parameters used in message string.</param>
        protected void SetCheckConsistencyMessage(ICheckConsistencyMethodData data, string messageId, params object[] parameters)
        {
            this.SetCheckConsistencyMessage(data, null, messageId, parameters);
        }

        /// <summary>
        /// This method is used to set Consistency Check messages.
        /// </summary>
        /// <param name="data">ICheckConsistencyMethodData data.</param>
        /// <param name="errorModule">Error module where the error messages to be set.</param>
        /// <param name="messageId">message id.</param>
        /// <param name="parameters">parameters used in message string.</param>
        protected void SetCheckConsistencyMessage(ICheckConsistencyMethodData data,
                                                  IConfigBase errorModule,
                                                  string messageId,
                                                  params object[] parameters)
        {
            var paramList = new object[] { AttributeUtilities.GetName(this.AcfManager.ConfigObject) };
            if (parameters != null)
            {
                var paramLength = paramList.Length;
                Array.Resize(ref paramList, paramLength + parameters.Length);
                parameters.CopyTo(paramList, paramLength);
            }

            // Without an error module the message is logged on this ACF's config object.
            data.Log(
                     errorModule ?? this.AcfManager.ConfigObject,
                     "AcfConsistencyCheckET200SPFeedback",
                     messageId,
                     new MessageCellParameters((ILocationNavigator)null, parameters),
                     null);
        }
    }
}
