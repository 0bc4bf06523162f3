using System;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.Model;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    [Acf("AcfImModule300", 1, 0, 0, 0)]
    public class AcfImModule300 : AcfImModule
   	{

        protected AcfImModule300(Siemens.Welrator.HwConfiguration.Basics.Meta.IAcfInfo acfInfo): base(acfInfo)		{		}

        public override void InitAcf(IAcfManager mgr)
        {
            // The base always initialises first, even when mgr is null.
            base.InitAcf(mgr);

            if (mgr ==null)
                return;

            IBaseActions baseActions = mgr.ConfigObject.BaseActions;
            if (baseActions != null)
            {
                // The same name is unregistered in PrepareRemove; both must change together.
                baseActions.RegisterMethod("ImModuleModifyConnection", GenericMethodModifyImModuleConnection);
            }

        }

        public override void PrepareRemove()
        {
            base.PrepareRemove();

            IBaseActions baseActions = AcfManager.BaseActions;
            if (baseActions != null)
            {
                baseActions.UnregisterMethod("ImModuleModifyConnection");
            }
        }

        public override ImTypeGroupId ImTypeGroupIdProperty
        {
            get
            {
                // The stored group id is ORed with 0x0800000000000000, so that flag is always set
                // in the result even when the attribute is missing and the default 0 is read.
                return
                    (ImTypeGroupId)((ConfigObject.AttributeAccess.GetAnyAttribute<long>("ImTypeGroupId", null, 0L)) |
                                    0x0800000000000000L);
            }
        }

        // handling for plug into rack
        protected override void PasteIntoRack(IConfigBase targetRack)
        {
            int rackNumber = GetRackNumber(targetRack);

            // plugged into a slot but not a rack
            if (rackNumber < 0)
            {
                DisconnectImModule();
                return;
            }

            foreach (IConfigBase imPort in ImPorts)
            {         
                IAcfImPort port = imPort.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;
                // Each port is disconnected before reconnecting, so a port that matches neither
                // branch ends up unconnected.
                port.DisconnectImPort();

                // A port in rack 0 is never a connected receiver, since there is no lower rack; a
                // sender in rack n links to rack n+1, a receiver to rack n-1.
                if (port.IsImReceiver && rackNumber > 0)
                {
                    // connect to next sender port (rack number decrements)
                    port.ConnectToImPort(GetRack(rackNumber - 1), false);
                }
                else if (port.IsImSender && rackNumber >= 0)
                {
                    // connect to next receiver port (rack number increments)
                    port.ConnectToImPort(GetRack(rackNumber + 1), false);
                }
            }
        }

        // Checks if a given rack is a valid rack to connect to
        public override bool IsValidRackToConnect(IAcfImPort partnerImPort)
        {
            if (partnerImPort == null)
                return false;

            IConfigBase myRack = Rack;
            IConfigBase partnerRack = partnerImPort.ImPortOwner.GetRack();
            int partnerRackNumber = GetRackNumber(partnerRack);
            int myRackNumber = GetRackNumber(myRack);

            // difference must be 1, we do not want to connect to Im300 in same rack
            return Math.Abs(partnerRackNumber - myRackNumber) == 1;
        }

        // This function is called when somebody tries to move or copy/paste a module
        protected override bool CanMoveOrCopy(IPasteActionData PasteData)
        {
            // Is there an actual action
            if (PasteData == null)
                return false;

            IActionDataPasteItem item = PasteData.FirstItem as IActionDataPasteItem;
            
            // rule no 1: Moves between racks are not allowed
            // i.e. when the action is a move and the source is a rack, return false
            if (DeviceItemType.IsRack(item.Source))
                return false;

            // now loop over the whole pasteData TreeStructure 
            while (item != null)
            {
                // A null source ends the walk and the action is allowed, skipping any items after
                // it.
                if (item.Source == null)
                    break;

                // rule no 2: allow selfcopy only if the IM300 module is plugged into the correct slot (not a rack)
                // we only have to check rule 2 if we have a copy/paste on ourselves
                if (item.Source.ConfigObject == ConfigObject)
                {
                    object rACTIONDATA_CUSTOMARG_POSITIONNO = item.CustomArguments["PositionNumber"];
                    // A missing PositionNumber argument becomes -1, which in the rack 1 rule
                    // counts as a wrong position.
                    int qACTIONDATA_CUSTOMARG_POSITIONNO = rACTIONDATA_CUSTOMARG_POSITIONNO != null ? ((int)rACTIONDATA_CUSTOMARG_POSITIONNO) : -1;
                    // The target container always comes from the first item, even while a later
                    // item is checked.
                    IConfigBase newContainer = ImHelper.GetContainerFromActionDataPasteItem( PasteData.FirstItem, ConfigObject );
                    if (CheckPositionRules(newContainer, qACTIONDATA_CUSTOMARG_POSITIONNO) != Im300ErrorCodes.NoError)
                        return false;
                }

                item = item.Next as IActionDataPasteItem;
            }
            return true;
        }

        // disconnect IM module
        public override void DisconnectImModule()
        {
            base.DisconnectImModule();

            foreach (IConfigBase imPort in ImPorts)
            {         
                IAcfImPort port = imPort.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;
                port.DisconnectImPort();
            }
        }

        #region Check Consistency
        protected override void MethodCheckConsistency(IMethodData methodData)
       	{
            if (methodData == null)
                return;

			// Here we are constraint on the values of PositionNumber, Thus we are assuming the same
			// implications apply to all IM3xx configs. If this is not entirely correct we will need to
			// re-think how we do it ;-(

            // get parent rack to check the position number
	        IConfigBase containerRack = ConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
	        // -1 stands in when the module has no PositionNumber, matching the default used for
	        // paste arguments.
	        int positionNumber = ConfigObject.AttributeAccess.GetAnyAttribute("PositionNumber", new AttributeAccessCode(), -1);
	        Im300ErrorCodes errorCode = CheckPositionRules(containerRack, positionNumber);
	        if (errorCode != Im300ErrorCodes.NoError)
	        {
	            var checkConsistencyMethodData = methodData as ICheckConsistencyMethodData;
	            // The error code is set before the message; the base check still runs afterwards
	            // in every case, error or not.
	            checkConsistencyMethodData.SetReturnCode(ConfigObject, ActionReturnCode.Error);

	            switch (errorCode)
	            {
	                //event 131 "IM_COM_RACK_NOT_RECEIVER_SENDER" incorrect rack: im300/im360 has to be either sender or receiver! 
					case Im300ErrorCodes.WrongSenderReceiverRack:
	                    ImHelper.SetCheckConsistencyMessage(ConfigObject, checkConsistencyMethodData, "CC_IM300_ERROR_WRONG_SENDER_RECEIVER_RACK");
	                    break;

                    //event 140	"IM_COM_RECEIVER_NOT_IN_RACK_0"  Incorrect rack: im300 can only be receiver 
                    case Im300ErrorCodes.WrongReceiverRack:
	                    ImHelper.SetCheckConsistencyMessage(ConfigObject, checkConsistencyMethodData, "CC_IM_ERROR_WRONG_RECEIVER_RACK");
	                    break;

                    //event 150 "IM_COM_SENDER_IN_RACK_0"	Incorrect rack: im300/im360 can only be sender
					case Im300ErrorCodes.WrongSenderRack:
	                    ImHelper.SetCheckConsistencyMessage(ConfigObject, checkConsistencyMethodData, "CC_IM_ERROR_WRONG_SENDER_RACK");
	                    break;

	                case Im300ErrorCodes.WrongCBusRack:
	                    ImHelper.SetCheckConsistencyMessage(ConfigObject, checkConsistencyMethodData, "CC_IM_ERROR_CBUS_CP_MISMATCH");
	                    break;
	                // Any other code sets the error return without a message.
	                default:
                        break;
	            }
	        }

            base.MethodCheckConsistency(methodData);
        }

        void GenericMethodModifyImModuleConnection(IMethodData methodData)
        {
            // Reconnecting in the current rack rebuilds port links first, so addresses are updated
            // against the new connections.
            PasteIntoRack(Rack);

            // update addresses
            AddressUtility.UpdateAddresses(this.ConfigObject.CoreObject, RewireTagsMode.All);
        }

        #region Error codes

        private enum Im300ErrorCodes
        {
            NoError						= 0x0000,
            WrongSenderRack				= 0x0001, 
            WrongReceiverRack			= 0x0002, 
            WrongSenderReceiverRack		= 0x0004, 
            /// <summary>
            /// Values are distinct bits, but CheckPositionRules returns only one at a time.
            /// </summary>
            WrongCBusRack				= 0x0100,
        };      

        #endregion Error codes

        Im300ErrorCodes CheckPositionRules(IConfigBase container, int positionNumber)
        {
            // A null container cannot be judged, so it counts as no error rather than blocking the
            // action or the check.
            if (container == null)
                return Im300ErrorCodes.NoError;

            int rackNumber = GetRackNumber(container);

            // The rule for Im300 is the same for IM3xx, therefore we will use this function here
            // to determine whether this rack may be used        
            if (rackNumber != 0)
            {
                if (CheckCPsWithCommunicationBusInRack(container) == false )
                {
                    return Im300ErrorCodes.WrongCBusRack;
                }
            }

            Subtype subtype = Subtype.Get(ConfigObject);
            // The mask takes the two Im360 bits; a result other than Family300 means at least one
            // is set, so Im360 rules apply and the Im365 branch below is reached only when neither
            // is set.
            if ((ImTypeGroupIdProperty & ImTypeGroupId.Im360) != ImTypeGroupId.Family300)
            {
                if (subtype.IMReceive)
                {
                    if (rackNumber == 0)
                    {
                        // event 140
                        // rule no. 2 error code 1: Behavior of an IM300 module correspond to
                        // recipient function in the rack. Therefore in rack 0 not permissible
                        // but only in all other racks, otherwise error event 140
                        // "IM_COM_RECEIVER_NOT_IN_RACK_0"
                        return Im300ErrorCodes.WrongReceiverRack;
                    }
                }
                if (subtype.IMSend)
                {
                    if (rackNumber > 0)
                    {
                        // event 150
                        // conversely it is permissible for a IM module perform the sending function.
                        // Therefore in all racks except for 0, otherwise error event 150
                        // "IM_COM_SENDER_IN_RACK_0"
                        return Im300ErrorCodes.WrongSenderRack;
                    }
                }
            }
            else if ((ImTypeGroupIdProperty & ImTypeGroupId.Im365) != ImTypeGroupId.Family300)
            {
                // When the container is the device itself, any existing rack 1 makes the placement
                // invalid, whatever the position number.
                if (container.IsTypeOf(ConfigDeviceData.FullName, true))
                {
                    IConfigBase secondRack = GetRack(1, container);
                    if (secondRack != null)
                    {
						// Setting this to WrongReceiverRack makes no sense here, thus we will
						// set this to Error code WrongSenderReceiverRack
						return Im300ErrorCodes.WrongSenderReceiverRack;
                    }
                }
                else
                {
                    // Outside a device container only rack 0, or rack 1 at position 3, passes; for
                    // example rack 1 at position 4 or rack 2 at any position gives
                    // WrongSenderReceiverRack.
                    if (rackNumber != 0 && !(rackNumber == 1 && positionNumber == 3))
                    {
                        // Im300 module can be put in Rack 0 or Rack 1 at slot 3 only
                        return Im300ErrorCodes.WrongSenderReceiverRack;
                    }
                }
            }

            return Im300ErrorCodes.NoError;
        }

	    #endregion    
	}
}
