/*
 * Adds ET200AL-specific IM port connection behaviour on top of the base port class. InitAcf
 * rebinds the "ImConnectToPort" and "ImDisconnectPort" methods to local wrappers and exposes a
 * computed "IsImAutoConnect" attribute. ConnectToImPort uses GetPossiblePartnerPort to find a port
 * of the opposite role, either on the partner itself or by scanning a partner rack. It then
 * applies the first-slot and subtype rules before calling ConnectToPartnerPort. The wrappers call
 * the generic base connect and disconnect methods and then update position number mappings through
 * ET200AlHelper, and MethodCheckConsistency reports a broken chain for an unpartnered receiver in
 * the first slot.
 */
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.IM._Validations;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using DomainModel = Siemens.Automation.DomainModel;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    /// <summary>
    /// This attribute class contains the implementation for ACF attribute 'ET200ALETConConnection'. It is used for the logic in *.xdd file.
    /// </summary>
    [Siemens.Welrator.HwConfiguration.Basics.Acf.Acf("AcfET200ALETConConnection", 13, 0, 0, 0)]
    public class AcfET200ALETConConnection : AcfImPort
    {
        /// <summary>
        /// Read from the IMSend flag of this port's subtype; ConnectToImPort negates it so that a
        /// sender searches for a receiver and a receiver searches for a sender.
        /// </summary>
        public bool IsImSender
        {
            get { return Subtype.Get(ConfigObject).IMSend; }
        }

        /// <summary>
        /// ET200AL IM module only can have one connection port, so here we only need to get the first one port
        /// </summary>
        public override IConfigBase NeighborImPort
        {
            get
            {
                // Requires the owner to carry an IAcfImModule ACF: a null result makes the ImPorts
                // loop throw, and an ACF of another type makes the cast throw.
                IAcfImModule module = (IAcfImModule)ImPortOwner.AcfManager.GetSingleAcfByInterface(typeof(IAcfImModule));
                foreach (IConfigBase localPort in module.ImPorts)
                {
                    // Skips this port and every non-IM port, so the first other IM port in ImPorts
                    // order is returned; null when there is none.
                    if ((localPort == ConfigObject) || (!DeviceItemType.Get(localPort).IM))
                        continue;

                    return localPort;   
                }
                return null;
            }
        }

        public AcfET200ALETConConnection(IAcfInfo acfInfo) 
            : base(acfInfo)
        {}

        /// <summary>
        /// A null manager returns before base initialisation, so nothing is registered.
        /// </summary>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                return;
            }

            base.InitAcf(mgr);

            IAttributeAccess attributes = mgr.ConfigObject.AttributeAccess;
            IBaseActions baseActions = mgr.ConfigObject.BaseActions;
            if (baseActions != null)
            {
                // Existing registrations under both names are removed first, so the names end up
                // bound to this class's ConnectPort and DisconnectPort wrappers.
                baseActions.UnregisterMethod("ImDisconnectPort");
                baseActions.UnregisterMethod("ImConnectToPort");
                baseActions.RegisterMethod("ImDisconnectPort", DisconnectPort);
                baseActions.RegisterMethod("ImConnectToPort", ConnectPort);
            }

            // Read-only computed attribute: there is no setter callback, and each read runs
            // IsAutoConnectRequired; AutoConnectModuleRule queries this attribute.
            attributes.AddAnyAttribute<bool>("IsImAutoConnect", new GetAnyAttributeCallback<bool>(IsAutoConnectRequired), null);

       }

        /// <summary>
        /// Refuses in online mode. A null partner is passed straight on with a null port, and
        /// checkOnly is forwarded unchanged so a check uses the same rules as a real connect.
        /// </summary>
        public override bool ConnectToImPort(IConfigBase partner, bool checkOnly)
        {
            if (IsOnlineMode())
            {
                return false;
            }

            if (partner == null)
            {
                return ConnectToPartnerPort(checkOnly, null);
            }

            // Example: if this port's subtype has IMSend set, lookForSender is false and the
            // partner must be a receiver.
            IConfigBase partnerPort = GetPossiblePartnerPort(partner, !IsImSender);
            if (partnerPort == null)
            {
                return false;
            }

            //Rule
            if (!IsConnectToFirstSlot(partnerPort) || 
                Subtype.Get(ConfigObject).ToString().Equals("ET200AL.IM.IMSend") || 
                Subtype.Get(partnerPort).ToString().Equals("ET200AL.IM.IMSend"))
            {
                // Rejected when the receiving side is not at its rack's lowest available position,
                // or when the subtype string of either side is exactly "ET200AL.IM.IMSend".
                return false;
            }

            return ConnectToPartnerPort(checkOnly, partnerPort.ConfigObject);
        }

        protected override void MethodCheckConsistency(IMethodData methodData)
        {

            if (methodData == null)
            {
                return;
            }

            IConfigBase rack = NavigationUtilities.GetRack(ImPortOwner);

            // Receiver-only check: the owner sits at the lowest available position of its rack but
            // no partner is connected.
            if (IsImReceiver && rack != null && AttributeUtilities.GetPositionNumber(ImPortOwner) == AttributeUtilities.GetLowestAvailablePositionNumber(rack) &&
                PartnerImPort == null)
            {
                ICheckConsistencyMethodData data = methodData as ICheckConsistencyMethodData;
                data.SetReturnCode(ImPortOwner, ActionReturnCode.Error);
                // The error return code is set on the owner before the "CC_IM_ERROR_BROKEN_CHAIN"
                // message is attached.
                ImHelper.SetCheckConsistencyMessage(ImPortOwner, data, "CC_IM_ERROR_BROKEN_CHAIN");
            }
        }

        /// <summary>
        /// The mapping and the extension rack renumbering run only when a partner is present after
        /// the generic connect has run.
        /// </summary>
        private void ConnectPort(IMethodData portData)
        {
            GenericMethodConnectToPort(portData);

            // set PositionNumberMapping when there is a connection
            if (PartnerImPort != null)
            {
                ET200AlHelper.SetPositionNumberMappingOnConnect(this);
                ReAssignExtensionRackPositionNumber();
            }
        }

        private void DisconnectPort(IMethodData portData)
        {
            // The "Check" argument must be present and hold a boxed bool, otherwise the indexer or
            // the unboxing cast fails; when it is true, only the generic disconnect runs.
            var check = (bool)portData.Arguments["Check"];
            // save the sender side before disconnect port.
            IConfigBase senderSide = null;
            if (!check)
            {
                // If this port's subtype is IMReceive, its own object is taken; otherwise the
                // partner's object is taken, or null when there is no partner.
                senderSide = Subtype.Get(portData.ConfigObject).IMReceive ? portData.ConfigObject : (PartnerImPort != null ? PartnerImPort.ConfigObject : null);
            }

            GenericMethodDisconnectPort(portData);

            if (!check)
            {
                // May receive null when the port had no partner before the disconnect.
                ET200AlHelper.SetPositionNumberMappingOnDisconnect(senderSide);
            }
        }

        /// <summary>
        /// Returns null for a null partner, for a partner whose role matches but is not a
        /// connectable submodule, and for a non-rack partner of the other role.
        /// </summary>
        protected override IConfigBase GetPossiblePartnerPort(IConfigBase partner, bool lookForSender)
        {
            if (partner == null)
            {
                return null;
            }

            DeviceItemType type = DeviceItemType.Get(partner);
            Subtype subType = Subtype.Get(partner);
            IConfigBase result = null;

            if (IsImSenderOrReceiver(lookForSender, subType))
            {
                // The partner must be a submodule and pass CanConnectTo; otherwise the method
                // falls through to the final null.
                if (type.Submodule && CanConnectTo(partner))
                {
                    return partner;
                }
            }
            else
            {
                if (!type.Rack)
                {
                    return null;
                }

                // Rack elements are searched in their static order and the first available port
                // wins.
                foreach (IConfigObject item in partner.LinkAccess.GetObjects(Siemens.Welrator.HwConfiguration.Basics.LinkNavigator.LinkNavigator.LinkNavigatorNamespace, "GetElementsStatic"))
                {
                    int position = AttributeUtilities.GetPositionNumber(item.ConfigObject);
                    // When RackNumber is 2, elements at any position other than 18 are skipped, so
                    // only the element at position 18 is searched; for other rack numbers every
                    // element is searched in turn.
                    if (RackNumber == 2)
                    {
                        if (position != 18)
                        {
                            continue;
                        }

                        result = GetPossiblePartnerPortFromIoModules(item, lookForSender);
                        if (result != null)
                        {
                            return result;
                        }
                    }

                    result = GetPossiblePartnerPortFromIoModules(item, lookForSender);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Check is senderSide or not
        /// </summary>
        private bool IsImSenderOrReceiver(bool lookForSender, Subtype deviceSubtype)
        {
            // A subtype with both flags set matches either direction; one with neither never
            // matches.
            return (deviceSubtype.IMSend && lookForSender) || (deviceSubtype.IMReceive && !lookForSender);
        }


        /// <summary>
        /// Reassign PostionNumber of the Extended Rack
        /// </summary>
        private void ReAssignExtensionRackPositionNumber()
        {
            // Called only from ConnectPort after a partner has been confirmed non-null.
            IAcfImPort partnerPort = PartnerImPort.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;

            // A receiver partner gives this owner and the partner owner's rack; otherwise the
            // roles swap, giving the partner owner and this owner's rack.
            if (partnerPort.IsImReceiver)
            {
                ET200AlHelper.ReAssignRackPositionNumber(ImPortOwner, NavigationUtilities.GetRack(partnerPort.ImPortOwner));
            }
            else
            {
                ET200AlHelper.ReAssignRackPositionNumber(partnerPort.ImPortOwner, NavigationUtilities.GetRack(ImPortOwner));
            }
        }

        /// <summary>
        /// Picks the owner on the receiving side: the partner's owner when the partner is
        /// IMReceive, and this port's owner when the partner is IMSend.
        /// </summary>
        private bool IsConnectToFirstSlot(IConfigBase partnerPort)
        {
            IConfigBase slave = null;
            if (Subtype.Get(partnerPort).IMReceive)
            {
                slave = ((partnerPort.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort).ImPortOwner);
            }
            else if (Subtype.Get(partnerPort).IMSend)
            {
                slave = ImPortOwner;
            }
            IConfigBase parentDevice = NavigationUtilities.GetRack(slave);
            // Example: in a rack whose modules sit at positions 3 and 4, the lowest available
            // position is 3, so an owner at 3 passes and an owner at 4 fails.
            return AttributeUtilities.GetPositionNumber(slave) == AttributeUtilities.GetLowestAvailablePositionNumber(parentDevice);
        }

        /// <summary>
        /// Specifies whether the auto connection is required
        /// </summary>
        private bool IsAutoConnectRequired(IInternalAttributeAccess configattributes, IAttributeProperties attributeproperties, AttributeAccessCode accesscode, bool defaultvalue)
        {
            // The callback parameters are not used; the result depends only on the logical
            // container of this port.
            IConfigBase parentObject = ConfigObject.LinkAccess.GetLinkedObject((int)DomainModel.BaseDeviceItemData.LogicalContainer);

            if (parentObject == null)
            {
                return false;
            }

            Subtype stype = Subtype.Get(parentObject);

            // A missing container gives false; otherwise true only for a container whose subtype
            // is ET200SP or PC.
            return stype.ET200SP || stype.PC;
        }

        /// <summary>
        /// Get a possible partner port on IOModule
        /// </summary>
        /// <param name="item">ioModule or submodule </param>
        private IConfigBase GetPossiblePartnerPortFromIoModules(IConfigObject item, bool lookForSender)
        {
            // Null guard before delegating the search to the inherited
            // GetAvailablePortFromDeviceItem.
            if (item == null)
            {
                return null;
            }

            return GetAvailablePortFromDeviceItem(item, lookForSender);
        }
    }
}
