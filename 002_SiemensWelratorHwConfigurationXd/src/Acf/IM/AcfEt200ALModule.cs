/*
 * Keeps IM connections and the rack attributes "PositionNumberMapping" and
 * "IsConnectedWithMainRack" in step with move, delete and exchange actions on an ET200AL module.
 * InitAcf subscribes three init handlers, and PrepareRemove unsubscribes the same ones. Each
 * handler only registers a step callback with the action manager, so the real work happens later
 * in the action. On a move, the old-owner side stores its previous position and rack in the
 * action's custom arguments, and the new-owner side reads them back in OnMoveFinalize. A module
 * leaving the first slot of a rack disconnects its receiver IM ports and marks that rack as
 * disconnected; a module landing in the first slot under an ET200SP, ET200AL or PC container
 * connects its receiver ports to the device's position 0 element.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf;
using DomainModel = Siemens.Automation.DomainModel;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    [Siemens.Welrator.HwConfiguration.Basics.Acf.Acf("AcfEt200ALModule", 13, 0, 0, 0)]
    internal class AcfEt200ALModule : AcfObjectTypeBase
    {
        internal AcfEt200ALModule(IAcfInfo acfInfo)
            : base(acfInfo)
        { }

        /// <summary>
        /// Keys into the action's CustomArguments, written by MoveInit and read by OnMoveFinalize,
        /// so both must use the same strings.
        /// </summary>
        private const string c_PreviousPositionNumber = "PreviousPositionNumber";
        private const string c_PreviousRack = "PreviousRack"; 

        /// <summary>
        /// Re-resolved from the Container link on every access, so it always reflects the current
        /// rack after a move; it can be null.
        /// </summary>
        protected IConfigBase Rack
        {
            get
           {
               return ConfigObject.LinkAccess.GetLinkedObject((int)DomainModel.DeviceItemData.Container);
            }
        }

        /// <summary>
        /// Holds every static element of the module; callers filter it to IM ports using
        /// DeviceItemType.
        /// </summary>
        public IConfigObjectCollection ImPorts
        {
            get
            {
                return ConfigObject.LinkAccess.GetObjects(Siemens.Welrator.HwConfiguration.Basics.LinkNavigator.LinkNavigator.LinkNavigatorNamespace, "GetElementsStatic");
            }
        }

        /// <summary>
        /// False when there is no logical container; otherwise true only for an ET200SP, ET200AL or
        /// PC container.
        /// </summary>
        private bool IsValidSenderDevice
        {
            get
            {
                IConfigBase parentObject = ConfigObject.LinkAccess.GetLinkedObject((int)DomainModel.BaseDeviceItemData.LogicalContainer);

                if (parentObject == null)
                {
                    return false;
                }

                return (Subtype.IsET200SP(parentObject) || Subtype.IsET200AL(parentObject) || Subtype.Get(parentObject).PC);
            }
        }

        /// <summary>
        /// A null manager returns before base initialisation and before any event subscription.
        /// </summary>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                return;
            }

            base.InitAcf(mgr);

            IBaseActions baseActions = AcfManager.BaseActions;
            if (baseActions != null)
            {
                // Each subscription here has a matching unsubscription in PrepareRemove;
                // ExchangeInit is handled by ExchangePostCreate.
                baseActions.MoveInit += MoveInit;
                baseActions.DeleteInit += DeleteInit;
                baseActions.ExchangeInit += ExchangePostCreate;
            }
        }  


        public override void PrepareRemove()
        {
            base.PrepareRemove();

            IBaseActions baseActions = AcfManager.BaseActions;
            if (baseActions != null)
            {
                baseActions.MoveInit -= MoveInit;
                baseActions.DeleteInit -= DeleteInit;
                baseActions.ExchangeInit -= ExchangePostCreate;
            }
        }

        /// <summary>
        /// Both role checks are independent flag tests, so an object that is both old and new owner
        /// does both the saving and the registration.
        /// </summary>
        private void MoveInit(object sender, ActionInitEventArgs e)
        {
            IPasteActionData pasteActionData = e.ActionData as IPasteActionData;
            ActionObjectRoles roles = pasteActionData.GetRoles(ConfigObject);

            // Removing a key before adding it leaves one value under that key, taken from this
            // call.
            if ((roles & ActionObjectRoles.OldOwnerObject) == ActionObjectRoles.OldOwnerObject)
            {
                e.ActionData.CustomArguments.Remove(c_PreviousPositionNumber);
                // The position stored is that of the action's current object, while the stored
                // rack is this module's rack at the time of the init.
                e.ActionData.CustomArguments.Add(c_PreviousPositionNumber, AttributeUtilities.GetPositionNumber(pasteActionData.CurrentObject));
 
                e.ActionData.CustomArguments.Remove(c_PreviousRack);
                e.ActionData.CustomArguments.Add(c_PreviousRack, Rack);
            }
            if ((roles & ActionObjectRoles.NewOwnerObject) == ActionObjectRoles.NewOwnerObject)
            {
                // Registers OnMoveFinalize for action step 9000, where the saved values are read
                // back.
                e.ActionManager.RegisterForStep(9000, OnMoveFinalize);
            }
        }     

        private void DeleteInit(object sender, ActionInitEventArgs e)
        {
            // Registered for every delete, whatever this object's role; OnDeletePreDelete decides
            // whether anything changes.
            e.ActionManager.RegisterForStep(1000, OnDeletePreDelete);
        }

        private void ExchangePostCreate(object sender, ActionInitEventArgs e)
        {
            IExchangeActionData exchangeActionData = e.ActionData as IExchangeActionData;
            ActionObjectRoles roles = exchangeActionData.GetRoles(ConfigObject);

            // Only the newly created object of an exchange schedules the follow-up work at step
            // 9000.
            if ((roles & ActionObjectRoles.NewObject) == ActionObjectRoles.NewObject)
            {
                e.ActionManager.RegisterForStep(9000, OnExchangePostCreate);
            }
        }

        private void OnMoveFinalize(int stepNo, IActionData data)
        {
            IConfigBase previousRack = data.CustomArguments[c_PreviousRack] as IConfigBase;

            // True when the module was at the lowest available position of its previous rack,
            // meaning that rack loses its first slot.
            if ((int)data.CustomArguments[c_PreviousPositionNumber] == AttributeUtilities.GetLowestAvailablePositionNumber(previousRack))
            {
                // Move Module down from 4, for example, to 3.(Original rack have modules at 3 and 4)
                if (previousRack == null)
                {
                    return;
                }
                DisConnectImport();
                // Set the PositionNumberMapping
                string mapping = ET200AlHelper.GetDisconnectedPositionNumberMapping(AttributeUtilities.GetAvailablePositionNumbers(previousRack));
                // The old rack's mapping is rebuilt from the positions it still has, and the rack
                // is flagged as no longer connected to the main rack.
                previousRack.AttributeAccess.SetAnyAttribute<string>("PositionNumberMapping", mapping);
                previousRack.AttributeAccess.SetAnyAttribute<bool>("IsConnectedWithMainRack", false);
            }
            else
            {
                // Otherwise the module connects only if it now occupies the lowest available
                // position of its current rack.
                if (AttributeUtilities.GetPositionNumber(ConfigObject) == AttributeUtilities.GetLowestAvailablePositionNumber(Rack))
                {
                    if (IsValidSenderDevice)
                    {
                        // Move Module up to 0 position, for example from extension rack 1 to main rack
                        foreach (IConfigBase port in ImPorts)
                        {
                            if (DeviceItemType.Get(port).IM)
                            {
                                IAcfImPort acfImPort = port.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;
                                if (acfImPort.IsImReceiver)
                                {
                                    // With the ConnectToImPort of AcfET200ALETConConnection, a
                                    // null main rack is passed on as a null partner; the boolean
                                    // result is ignored, and the following partner check decides
                                    // whether the mapping is set.
                                    acfImPort.ConnectToImPort(GetMainRack(), false);
                                    // set the position mapping after connect, only when a partner port is connected
                                    if (acfImPort.PartnerImPort != null)
                                    {
                                        ET200AlHelper.SetPositionNumberMappingOnConnect(acfImPort);
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }

        private void OnDeletePreDelete(int stepNo, IActionData data)
        {
            // Applies only when the module being deleted holds the lowest available position of
            // its rack.
            if ((Rack != null) &&
                (AttributeUtilities.GetPositionNumber(ConfigObject) == AttributeUtilities.GetLowestAvailablePositionNumber(Rack)))
            {
                // Delete an extended rack device, for example: extended rack2
                // Set the PositionNumberMapping 
                string mapping = ET200AlHelper.GetDisconnectedPositionNumberMapping(AttributeUtilities.GetAvailablePositionNumbers(Rack));
                // The mapping is computed from the rack's available position numbers before this
                // step, and the rack is flagged as disconnected from the main rack.
                Rack.AttributeAccess.SetAnyAttribute<string>("PositionNumberMapping", mapping);
                Rack.AttributeAccess.SetAnyAttribute<bool>("IsConnectedWithMainRack", false);
            }

        }

        /// <summary>
        /// Returns quietly for non-exchange data or a missing current object; otherwise it first
        /// exchanges the receiver submodule, then repeats the first-slot auto-connect used for
        /// moves, without a mapping update.
        /// </summary>
        private void OnExchangePostCreate(int stepNo, IActionData data)
        {
            IExchangeActionData exchangeActionData = data as Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IExchangeActionData;

            if (exchangeActionData == null)
            {
                return;
            }

            IConfigBase ioModule = exchangeActionData.CurrentObject;

            if (ioModule == null)
            {
                return;
            }

            IConfigBase etConSubreceiver = GetEtConSubReceiverSubmodule(ioModule);
            ExchangeEtConSubReceiverSubmodule(ioModule, etConSubreceiver);

            if (AttributeUtilities.GetPositionNumber(ConfigObject) == AttributeUtilities.GetLowestAvailablePositionNumber(Rack))
            {
                if (IsValidSenderDevice)
                {
                    foreach (IConfigBase port in ImPorts)
                    {
                        if (DeviceItemType.Get(port).IM)
                        {
                            IAcfImPort acfImPort = port.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;
                            if (acfImPort.IsImReceiver)
                            {
                                acfImPort.ConnectToImPort(GetMainRack(), false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first direct device item whose subtype is IMReceive, or null when there is
        /// none.
        /// </summary>
        private IConfigBase GetEtConSubReceiverSubmodule(IConfigBase ioModule)
        {
            foreach (IConfigBase device in ioModule.LinkAccess.GetLinkedObjects((int)DomainModel.BaseDeviceItemData.DeviceItems, null))
            {
                if (Subtype.Get(device).IMReceive)
                {
                    return device;
                }
            }
            return null;
        }

        private void ExchangeEtConSubReceiverSubmodule(IConfigBase ioModule, IConfigBase etConSubReceiver)
        {
            // Runs only when both objects exist, the engineering system is offline and the module
            // is not in online operational mode; otherwise nothing is exchanged.
            if ((ioModule != null) &&
                (etConSubReceiver != null) &&
                (ioModule.ConfigObject.HwcnBasicsFacade.EngineeringSystemState == EngineeringSystemStates.Offline) &&
                (ioModule.ConfigObject.OperationalMode != OperationalModes.Online))
            {
                //Get the current configObjectType name
                string oldConfigObjectType = etConSubReceiver.AttributeAccess.GetAnyAttribute<string>("ConfigObjectTypeName", new AttributeAccessCode(), string.Empty);
                // The current type name, or an empty string, is passed in to look up a compatible
                // type; a null result aborts before any action data is created.
                IConfigObjectTypeInfo newConfigObjectTypeInfo = GetNewConfigObjectTypeInfoForETConSubReceiver(etConSubReceiver, oldConfigObjectType);
                if (newConfigObjectTypeInfo == null)
                {
                    return;
                }
                IHwcnBasicsFacade facade = etConSubReceiver.HwcnBasicsFacade;
                IExchangeActionData exchange = facade.CreateExchangeActionData() as IExchangeActionData;
                if (exchange == null)
                {
                    return;
                }
                // The exchange data is initialised with the default feedback context before the
                // item is added, and it is executed by a separate exchange action manager.
                exchange.Init(facade.FeedbackService.DefaultContext);
                exchange.AddItemToExchange(etConSubReceiver, newConfigObjectTypeInfo);

                IActionManager actionManager = facade.CreateExchangeActionManager();
                actionManager.Execute(exchange);
            }
        }

        private IConfigObjectTypeInfo GetNewConfigObjectTypeInfoForETConSubReceiver(IConfigBase etConSubReceiver, string newConfigObjectType)
        {
            if (etConSubReceiver == null)
            {
                return null;
            }
            // Returns null for a null submodule; otherwise the facade resolves a compatible type
            // for the given type name.
            return etConSubReceiver.HwcnBasicsFacade.GetCompatibleConfigObjectType(newConfigObjectType);
        } 

        /// <summary>
        /// Disconnect the receiver IM ports of the IOModule from the main rack
        /// </summary>
        private void DisConnectImport()
        {
            // Only IM ports whose ACF reports a receiver are disconnected; sender ports keep their
            // connections.
            foreach (IConfigBase port in ImPorts)
            {
                if (DeviceItemType.Get(port).IM)
                {
                    IAcfImPort acfImPort = port.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort)) as IAcfImPort;
                    if (acfImPort.IsImReceiver)
                    {
                        acfImPort.DisconnectImPort();
                    }
                }
            }
        }

        private IConfigBase GetMainRack()
        {
            // Position 0 of the device is taken as the main rack; null when no element holds that
            // position.
            IConfigObject port = NavigationUtilities.GetElementByPositionNumber(NavigationUtilities.GetDevice(ConfigObject), 0);

            return port != null ? port.ConfigObject : null;
        }
    }
}
