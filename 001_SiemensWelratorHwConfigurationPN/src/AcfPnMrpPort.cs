/*
 * Handles the media redundancy (MRP) side of a port's configuration object. InitAcf registers a
 * getter and a setter for the port's MRP parameter block, a handler in the multicast
 * CheckConsistency action, and a FinalizeInit handler that hands import or migration finishing to
 * MigrationUtilities. PrepareRemove undoes these registrations, except in a temporary context. The
 * consistency check runs only on interfaces that support MRP, have a nonzero role and have
 * selected ring ports; it then validates the port and its partner ports and logs errors. The
 * upload/import members send MRP attributes to the port and link the port to its MRP instance and
 * domain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.MachineTailoring.UI;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
using PnMrpRole = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnMrpRole;
using PnDomainType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnDomainType;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
   /// <summary>
   /// The acf implementation for ports taking part in media redundancy.
   /// </summary>
   [AcfAttribute("AcfPnMrpPort", 1, 0, 0, 0)]
   public class AcfPnMrpPort : AcfSingletonBase, IFinalizeImportOrMigration
   {
      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="acfInfo"></param>
      public AcfPnMrpPort(IAcfInfo acfInfo)
         : base(acfInfo)
      {
      }

      /// <summary>
      /// Initialize the ACF
      /// </summary>
      /// <param name="mgr"></param>
      public override void InitAcf(IAcfManager mgr)
      {
         // A null manager is rejected first, because both the base initialisation and the action
         // registration dereference it.
         if (mgr == null)
         {
            throw new ArgumentNullException("mgr");
         }

         base.InitAcf(mgr);

         // The handlers registered here are removed by CloseActions during PrepareRemove, so any
         // handler added in InitActions needs a matching removal there.
         InitActions(mgr);
      }

      /// <summary>
      /// The method is invoked by the framework, if the AcfOA component is deleted.
      /// </summary>
      /// <param name="mgr"></param>
      public override void PrepareRemove(IAcfManager mgr)
      {
         if (mgr == null)
         {
            throw new ArgumentNullException("mgr");
         }

         // Base cleanup runs in every case, including a temporary context where the handlers stay
         // registered.
         base.PrepareRemove();

         // In a temporary context the method returns before CloseActions, so the registered
         // methods and the FinalizeInit subscription stay attached.
         if (mgr.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
         {
            return;
         }

         CloseActions(mgr);
      }

      #region Actions

      /// <summary>
      /// Initialize all method overrides and derived classes.
      /// </summary>
      /// <param name="mgr"></param>
      private void InitActions(IConfigObject mgr)
      {
         // Everything is registered on the base actions of the config object the manager belongs
         // to, not on the ACF itself.
         IBaseActions activeActions = mgr.ConfigObject.BaseActions;

         // Callers find generic methods by these exact strings, and CloseActions unregisters them
         // by the same names, so a rename must be made in both places.
         activeActions.RegisterMethod("GetPortMrpParameterBlocks", GenericMethodGetPortMrpParameterBlocks);
         activeActions.RegisterMethod("SetPortMrpParameterBlocks", GenericMethodSetPortMrpParameterBlocks);
         // The check joins the shared CheckConsistency action; CloseActions passes the identical
         // name, value and delegate when it unregisters.
         activeActions.RegisterMulticastMethod("CheckConsistency", 5000, MethodConsistencyCheck);
         // A new delegate is created here and another in CloseActions; C# delegates to the same
         // method on the same instance compare equal, so the later -= removes this subscription.
         activeActions.FinalizeInit += new ActionInitEventHandler(FinalizeInit);
      }

      /// <summary>
      /// Close all method overrides and derived classes.
      /// </summary>
      /// <param name="mgr"></param>
      private void CloseActions(IConfigObject mgr)
      {
         IBaseActions activeActions = mgr.ConfigObject.BaseActions;

         activeActions.UnregisterMethod("GetPortMrpParameterBlocks");
         activeActions.UnregisterMethod("SetPortMrpParameterBlocks");
         activeActions.UnregisterMulticastMethod("CheckConsistency", 5000, MethodConsistencyCheck);
         activeActions.FinalizeInit -= new ActionInitEventHandler(FinalizeInit);
      }

      /// <summary>
      /// Finalize method-Event
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="eventArgs"></param>
      private void FinalizeInit(object sender, ActionInitEventArgs eventArgs)
      {
         // The event may arrive without action data, and in that case there is nothing to
         // finalise.
         IActionData actionData = eventArgs.ActionData;

         if (actionData != null)
         {
            // This ACF is passed as the IFinalizeImportOrMigration implementation, which gives the
            // migration utility access to this class's upload/import members.
            MigrationUtilities.FinalizeImportOrMigration(actionData, this);
         }
      }
      #endregion

      #region CheckConsistency
      /// <summary>
      /// Implementation of the CheckConsistency.
      /// </summary>
      /// <param name="methodData">Dictionary of all method arguments.</param>
      private void MethodConsistencyCheck(IMethodData methodData)
      {
         if (methodData == null)
         {
            throw new ArgumentNullException("methodData");
         }

         IConfigBase configObject = methodData.ConfigObject;

         // If the operational mode shares any bit with the offline-tool mask, the AND result is
         // nonzero and all checks for this port are skipped. A mode with no bit in the mask gives
         // zero and checking continues.
         if ((configObject.OperationalMode & OperationalModes.OfflineToolMask) != 0)
         {
            return;
         }

         // The typed port wrapper is disposed by the using block on every path out of the check,
         // including the early returns.
         ITypedModelObjectPNPort port = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNPort>(configObject.ConfigObject.CoreObject, configObject.ConfigObject.HwcnBasicsFacade);
         using (port)
         {
            ITypedModelObjectPNInterface pnInterface = port.PNInterface;
            if (pnInterface == null)
            {
               return;
            }

            // Only interfaces that support MRP and have a role other than zero are validated.
            // Every other port passes silently.
            if (!pnInterface.PnMrpSupported)
            {
               return; // OPT!: Go to the next port.
            }

            if (pnInterface.PnMrpRole == 0)
            {
               return; // OPT!: Go to the next port. 
            }

            // The selected ring ports are read into a list once, so the Contains call below does
            // not enumerate the source again.
            List<ITypedModelObjectPNPort> selectedPorts = pnInterface.SelectedRingPorts.ToList();

            // When the interface has no selected ring ports, nothing is checked, not even ports
            // that are default ring ports.
            if (selectedPorts == null || selectedPorts.Count == 0)
            {
               return;
            }

            // The cast assumes that every CheckConsistency call passes an
            // ICheckConsistencyMethodData. Any other type would throw InvalidCastException here.
            ICheckConsistencyMethodData checkConsistencyMethodData = (ICheckConsistencyMethodData)methodData;

            // A port that is not among the selected ring ports only gets CheckRingPortConfig. All
            // later checks apply only to selected ring ports.
            if (!selectedPorts.Contains(port))
            {
               CheckRingPortConfig(checkConsistencyMethodData, port);
               return;
            }

            // Both CheckSubnetBoundary and CheckNonRingPorts walk this same partner sequence,
            // which is taken from the port's PortToPorts links.
            IEnumerable<ITypedModelObjectPNPort> partnerPorts = port.PortToPorts;

            // Each check logs its own message and sets Error on its own, so one port can collect
            // several errors in a single run.
            CheckSubnetBoundary(checkConsistencyMethodData, port, partnerPorts);

            CheckNonRingPorts(checkConsistencyMethodData, port, partnerPorts);

            CheckTransferRate(checkConsistencyMethodData, port);

            CheckTopologyDiscovery(checkConsistencyMethodData, port);

            CheckRingPortSetting(checkConsistencyMethodData, port);

            // The peer-device role check runs last and reports under the same feedback category as
            // the port messages.
            ProgrammablePeerConsistencyChecker.CheckProgrammablePeerDeviceMrpRole(
               configObject,
               checkConsistencyMethodData,
               "PnFunctionsInterfaceSubmodulesFeedback");
         }
      }

      /// <summary>
      /// Provides the MRP parameter block of the port.
      /// </summary>
      /// <param name="methodData">Dictionary of all method arguments.</param>
      private void GenericMethodGetPortMrpParameterBlocks(IMethodData methodData)
      {
         if (methodData == null)
         {
            return;
         }

         // The raw-record mode depends only on whether the key is present. The value stored under
         // the key is never read.
         bool recordWithoutHeader = false;

         // Every argument key is scanned. If "isRecordwithoutHeader" appears anywhere, the result
         // switches from a wrapped dataset to the bare block in ReturnValue.
         for (int index = 0; index < methodData.Arguments.Count; index++)
         {
            if (methodData.Arguments.AllKeys[index] == "isRecordwithoutHeader")
            {
               recordWithoutHeader = true;
            }
         }

         try
         {
            // The default result is false, or null in raw mode. It stays in place when MRP is
            // unsupported or inactive, so callers see "no data" instead of an exception.
            methodData.ReturnValue = false;

            if (recordWithoutHeader)
            {
               methodData.ReturnValue = null;
            }

            IConfigBase port = methodData.ConfigObject;
            IConfigBase interfaceSubmod = NavigationUtilities.GetInterfaceOfPort(methodData.ConfigObject);

            AttributeAccessCode settings = new AttributeAccessCode();

            if (!interfaceSubmod.AttributeAccess.GetAnyAttribute<bool>("PnMrpSupported", settings, false))
            {
               return;
            }

            // A zero role still produces a block if multiple MRP instances are active on the
            // interface. The method returns early only when the role is zero and no multiple
            // instances are active.
            if (interfaceSubmod.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", settings.GetNew(), 0) == 0
               && !MultipleMrpUtilities.AreMultipleInstancesActive(interfaceSubmod, 0))
            {
               return;
            }

            bool hasData;
            // The utility returns the block and reports through hasData whether there is anything
            // to send. ReturnValue carries that flag unless raw mode replaces it with the bytes.
            byte[] mrpDataBlock = SdbUtility.GetPDPortMrpDataAdjust(port, out hasData);

            methodData.ReturnValue = hasData;

            if (hasData)
            {
               if (recordWithoutHeader)
               {
                  // Raw mode returns the block itself and writes nothing into Arguments.
                  methodData.ReturnValue = mrpDataBlock;
                  return;
               }

               // Otherwise the block is wrapped in a parameter dataset with record number 0x8053
               // and identifier 0. The serialized dataset is returned through the
               // PDPortMrpDataBlockEntry argument, and ReturnValue stays true.
               ParameterDatasetStruct dataset = new ParameterDatasetStruct(false);
               dataset.ParaDSNumber = 0x8053;
               dataset.ParaDSIdentifier = 0;
               dataset.AddParaBlock(mrpDataBlock);

               methodData.Arguments["PDPortMrpDataBlockEntry"] = dataset.ToByteArray;
            }
         }
         catch (Exception exception)
         {
            // Every exception from the steps above is wrapped in PNFunctionsException with this
            // method's name, so callers only ever catch that type.
            throw new PNFunctionsException("GenericMethodGetPortMrpParameterBlocks", exception);
         }
      }

      /// <summary>
      /// Sets the port as selected ring port and links it to its MRP instance.
      /// </summary>
      /// <param name="methodData">Dictionary of all method arguments.</param>
      private void GenericMethodSetPortMrpParameterBlocks(IMethodData methodData)
      {
         IConfigBase port = methodData.ConfigObject;
         IConfigBase interfaceSubmod = NavigationUtilities.GetInterfaceOfPort(port);

         // The port is marked only when its interface has an IO device to IO system connector, or
         // has more than two MRP-capable ports. Otherwise ReturnValue is left as the caller set
         // it.
         if (NavigationUtilities.GetIODeviceIOSystemConnector(interfaceSubmod) != null
            || PortUtility.GetMrpCapablePortsOfInterface(interfaceSubmod).Count > 2)
         {
            if (methodData.Arguments["PdPortDataBlockEntry"] != null)
            {
               // The instance number is the byte at offset 15 of the incoming block plus one. For
               // example, a byte value of 1 selects instance 2.
               int instanceNumber = ((byte[])methodData.Arguments["PdPortDataBlockEntry"])[15] + 1;

               // The port is linked to the first domain instance of the interface whose
               // PnInstanceNumber matches. If none matches, no link is made, but the port is still
               // marked as selected below.
               foreach (ICoreObject instance in interfaceSubmod.CoreObject.GetLinkedObjects(DeviceItemBaseData.InterfaceToDomainInstances))
               {
                  if (AttributeUtilities.GetAttribute<int>(instance, "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", "PnInstanceNumber") == instanceNumber)
                  {
                     port.ConfigObject.CoreObject.AddLink(DeviceItemBaseData.PortToDomainInstances, instance);
                     break;
                  }
               }
            }

            // The selection flag and a true ReturnValue are set whether or not an instance link
            // was created.
            port.AttributeAccess.SetAnyAttribute<bool>("PnMrpIsSelectedRingPort", true);
            methodData.ReturnValue = true;
         }
      }

      /// <summary>
      /// Checks that the partner ports are in the same subnet as the port.
      /// </summary>
      /// <param name="checkConsistencyMethodData">Dictionary of all method arguments.</param>
      /// <param name="port">The port itself.</param>
      /// <param name="partnerPorts">The ports which are connected to the port.</param>
      private void CheckSubnetBoundary(ICheckConsistencyMethodData checkConsistencyMethodData, ITypedModelObjectPNPort port, IEnumerable<ITypedModelObjectPNPort> partnerPorts)
      {

         // Ports on an unmanaged switch station are exempt from the subnet boundary check.
         if (Common.Utility.IsUnManagedSwitch(port.PNInterface.Station))
         {
            return;
         }

         // The check runs only when the port's manager also holds the AcfPnBasicPort ACF and a
         // partner sequence exists.
         if (checkConsistencyMethodData.ConfigObject.AcfManager.GetAcfByName("AcfPnBasicPort") == null
            || partnerPorts == null)
         {
            return;
         }

         // Partners on unmanaged switches are skipped. Each remaining partner that has no
         // interface, or has a different subnet id, logs its own error, so several bad partners
         // produce several messages.
         foreach (ITypedModelObjectPNPort partnerPort in partnerPorts)
         {
            if (partnerPort.PNInterface == null || !Common.Utility.IsUnManagedSwitch(partnerPort.PNInterface.Station))
            {
               if (partnerPort.PNInterface == null || port.PNInterface.NodeIE.SubnetIE.NetSubnetId != partnerPort.PNInterface.NodeIE.SubnetIE.NetSubnetId)
               {
                  // The partner's core object is resolved through this port's context to get a
                  // config object, which is needed only for the partner's display name.
                  ICoreObject partnerCoreObject = checkConsistencyMethodData.ConfigObject.CoreObject.Context.LookupInstance(partnerPort.CoreID);
                  IConfigObject partnerConfigObject = checkConsistencyMethodData.ConfigObject.HwcnBasicsFacade.GetConfigObject(partnerCoreObject);
                  // The message shows both port names. The navigation target joins the accessible
                  // name and a section id; for example, "X1_Port_2" plus
                  // "sec_PortInterconnectionWithoutPDEVHeader", because AcfPnBasicPort is known to
                  // be present at this point.
                  checkConsistencyMethodData.Log(checkConsistencyMethodData.ConfigObject, "PnFunctionsInterfaceSubmodulesFeedback", "CC_MRP_PORTINTERCONN_DIFFERENTSUBNET",
                                                 new MessageCellParameters(null,PortUtility.GetPortName(checkConsistencyMethodData.ConfigObject),PortUtility.GetPortName(partnerConfigObject)),
                                                 (GetAccName(port) + GetPortInterconnectionSectionId(checkConsistencyMethodData.ConfigObject)));
                  checkConsistencyMethodData.SetReturnCode(checkConsistencyMethodData.ConfigObject, ActionReturnCode.Error);
               }
            }
         }
      }

      /// <summary>
      /// Checks that the partner ports in the same subnet are ring ports of an MRP device.
      /// </summary>
      /// <param name="checkConsistencyMethodData">Dictionary of all method arguments.</param>
      /// <param name="port">The port itself.</param>
      /// <param name="partnerPorts">The ports which are connected to the port.</param>
      private void CheckNonRingPorts(ICheckConsistencyMethodData checkConsistencyMethodData, ITypedModelObjectPNPort port, IEnumerable<ITypedModelObjectPNPort> partnerPorts)
      {
         // Ports with multiple connections enabled skip the partner ring check completely.
         if (port.PnIsMultipleConnectionEnabled)
         {
            return; // OPT!: Go to the next port.
         }
         
         if (partnerPorts == null)
         {
            return; // OPT!: Go to the next port.
         }

         foreach (ITypedModelObjectPNPort partnerPort in partnerPorts)
         {
            // Only partners in the same subnet as this port are checked. If the interface, node or
            // subnet is missing on either side, that partner is skipped.
            if ((partnerPort.PNInterface != null) && (partnerPort.PNInterface.NodeIE != null) && (partnerPort.PNInterface.NodeIE.SubnetIE != null) &&
                (port.PNInterface != null) && (port.PNInterface.NodeIE != null) && (port.PNInterface.NodeIE.SubnetIE != null) &&
               (partnerPort.PNInterface.NodeIE.SubnetIE.NetSubnetId == port.PNInterface.NodeIE.SubnetIE.NetSubnetId))
            {
               // Each failing branch logs one error and returns, so the first offending partner
               // ends the check and later partners are not examined in this run.
               if (!partnerPort.PNInterface.PnMrpSupported)
               {
                  ICoreObject partnerCoreObject = checkConsistencyMethodData.ConfigObject.CoreObject.Context.LookupInstance(partnerPort.CoreID);
                  IConfigObject partnerConfigObject = checkConsistencyMethodData.ConfigObject.HwcnBasicsFacade.GetConfigObject(partnerCoreObject);
                  checkConsistencyMethodData.Log(checkConsistencyMethodData.ConfigObject, "PnFunctionsInterfaceSubmodulesFeedback", "CC_MRP_PORTINTERCONN_NONRINGPORT",
                                                 new MessageCellParameters(
                                                 null,
                                                 "",
                                                 false, PortUtility.GetPortName(checkConsistencyMethodData.ConfigObject),PortUtility.GetPortName(partnerConfigObject)),
                                                 $"{GetAccName(port)}{GetPortInterconnectionSectionId(checkConsistencyMethodData.ConfigObject)}");
                  checkConsistencyMethodData.SetReturnCode(checkConsistencyMethodData.ConfigObject, ActionReturnCode.Error);
                  return; // OPT!: Go to the next port.
               }

               PnMrpRole role;

               // With multiple instances active, the partner's role comes from the instance its
               // port belongs to. An instance number of zero or less is treated as Off.
               if (MultipleMrpUtilities.AreMultipleInstancesActive(partnerPort.PNInterface))
               {
                  int instanceNumber = MultipleMrpDataUtilities.GetInstanceNumberOfPort(partnerPort.ConfigObject, partnerPort.PNInterface.ConfigObject);

                  role = (instanceNumber > 0) ? MultipleMrpUtilities.GetMultipleRole(partnerPort.PNInterface.ConfigObject, instanceNumber) : PnMrpRole.Off;
               }
               else
               {
                  // Without multiple instances, the interface-wide role is cast directly to the
                  // role enum.
                  role = (PnMrpRole)partnerPort.PNInterface.PnMrpRole;
               }

               if (role == PnMrpRole.Off)
               {
                  ICoreObject partnerCoreObject = checkConsistencyMethodData.ConfigObject.CoreObject.Context.LookupInstance(partnerPort.CoreID);
                  IConfigObject partnerConfigObject = checkConsistencyMethodData.ConfigObject.HwcnBasicsFacade.GetConfigObject(partnerCoreObject);
                  checkConsistencyMethodData.Log(checkConsistencyMethodData.ConfigObject, "PnFunctionsInterfaceSubmodulesFeedback", "CC_MRP_PORTINTERCONN_NONRINGPORT",
                                                 new MessageCellParameters(
                                                 null,
                                                 "",
                                                   false, PortUtility.GetPortName(checkConsistencyMethodData.ConfigObject),PortUtility.GetPortName(partnerConfigObject)),
                                                 $"{GetAccName(port)}{GetPortInterconnectionSectionId(checkConsistencyMethodData.ConfigObject)}");
                  checkConsistencyMethodData.SetReturnCode(checkConsistencyMethodData.ConfigObject, ActionReturnCode.Error);
                  return; // OPT!: Go to the next port.
               }

               // A partner counts as a ring port if it is either a default ring port or a selected
               // ring port.
               bool defaultRingPort = (partnerPort.PnMrpIsDefaultRingPort || partnerPort.PnMrpIsSelectedRingPort);

               List<ITypedModelObjectPNPort> selectedPorts = partnerPort.PNInterface.SelectedOrDefaultRingPorts.ToList();

               // An error is logged when the partner's interface has neither selected nor default
               // ring ports.
               if (selectedPorts == null || selectedPorts.Count == 0)
               {
                  ICoreObject partnerCoreObject = checkConsistencyMethodData.ConfigObject.CoreObject.Context.LookupInstance(partnerPort.CoreID);
                  IConfigObject partnerConfigObject = checkConsistencyMethodData.ConfigObject.HwcnBasicsFacade.GetConfigObject(partnerCoreObject);
                  checkConsistencyMethodData.Log(checkConsistencyMethodData.ConfigObject, "PnFunctionsInterfaceSubmodulesFeedback", "CC_MRP_PORTINTERCONN_NONRINGPORT",
                                                 new MessageCellParameters(
                                                 null,
                                                 "",
                                                 false, PortUtility.GetPortName(checkConsistencyMethodData.ConfigObject),PortUtility.GetPortName(partnerConfigObject)),
                                                 $"{GetAccName(port)}{GetPortInterconnectionSectionId(checkConsistencyMethodData.ConfigObject)}");
                  checkConsistencyMethodData.SetReturnCode(checkConsistencyMethodData.ConfigObject, ActionReturnCode.Error);
                  return; // OPT!: Go to the next port
               }

               // With multiple instances active, list membership is not required, so only the
               // default-or-selected flag decides.
               bool isSelected = (MultipleMrpUtilities.AreMultipleInstancesActive(partnerPort.PNInterface) || selectedPorts.Contains(partnerPort));

               // Example: a single-instance partner whose selected flag is set, but which is
               // missing from its interface's ring port list, fails here.
               if (!defaultRingPort || !isSelected)
               {
                  ICoreObject partnerCoreObject = checkConsistencyMethodData.ConfigObject.CoreObject.Context.LookupInstance(partnerPort.CoreID);
                  IConfigObject partnerConfigObject = checkConsistencyMethodData.ConfigObject.HwcnBasicsFacade.GetConfigObject(partnerCoreObject);
                  checkConsistencyMethodData.Log(checkConsistencyMethodData.ConfigObject, "PnFunctionsInterfaceSubmodulesFeedback", "CC_MRP_PORTINTERCONN_NONRINGPORT",
                                                 new MessageCellParameters(
                                                 null,
                                                 "",
                                                 false, PortUtility.GetPortName(checkConsistencyMethodData.ConfigObject),PortUtility.GetPortName(partnerConfigObject)),
                                                 $"{GetAccName(port)}{GetPortInterconnectionSectionId(checkConsistencyMethodData.ConfigObject)}");
                  checkConsistencyMethodData.SetReturnCode(checkConsistencyMethodData.ConfigObject, ActionReturnCode.Error);
                  return; // OPT!: Go to the next port
               }
            }
         }
      }

      /// <summary>
      /// Checks the selected transfer rate for correct configuration.
      /// </summary>
      /// <param name="checkConsistencyMethodData">Dictionary of all method arguments.</param>
      /// <param name="port">The port itself.</param>
      private void CheckTransferRate(ICheckConsistencyMethodData checkConsistencyMethodData, ITypedModelObjectPNPort port)
      {
         uint duplex = port.PnEthernetMediumDuplex;

         // A duplex value that neither enum defines is not checked and raises no error. A value
         // defined in only one enum is still cast to the enum that matches the port medium.
         if (Enum.IsDefined(typeof(PnEthernetMediumDuplex), duplex) || Enum.IsDefined(typeof(PnFiberEthernetMediumDuplex), duplex))
         {
            // Fiber ports accept automatic or one of the listed 100 Mbit full-duplex variants.
            // Other ports accept only automatic or 100 Mbit full duplex.
            if (port.IsFiberOptic)
            {
               switch ((PnFiberEthernetMediumDuplex)duplex) // Fiber optic ports
               {
                  case PnFiberEthernetMediumDuplex.Automatic:
                  case PnFiberEthernetMediumDuplex.Fullduplex100Mbit:
                  case PnFiberEthernetMediumDuplex.Fullduplex100MbitFO:
                  case PnFiberEthernetMediumDuplex.Fullduplex100MbitFOLD:
                  case PnFiberEthernetMediumDuplex.Fullduplex100MbitPOF:
                     return; // ok
               }
            }
            else // RJ45 ports
            {
               switch ((PnEthernetMediumDuplex)duplex)
               {
                  case PnEthernetMediumDuplex.Automatic:
                  case PnEthernetMediumDuplex.Fullduplex100Mbit:
                     return; // ok
               }
            }

            // Any other defined value reaches this point and logs an error that points to the port
            // options section.
            checkConsistencyMethodData.Log(checkConsistencyMethodData.ConfigObject, "PnFunctionsInterfaceSubmodulesFeedback", "CC_MRP_PORT_TRANSFERRATE_NOTALLOWED",
                                           new MessageCellParameters(null,PortUtility.GetPortName(checkConsistencyMethodData.ConfigObject)),
                                           (GetAccName(port) + GetPortOptionsSectionId(checkConsistencyMethodData.ConfigObject)));
            checkConsistencyMethodData.SetReturnCode(checkConsistencyMethodData.ConfigObject, ActionReturnCode.Error);
         }
      }

      /// <summary>
      /// Checks whether a topology discovery can be executed on a selected ring port.
      /// </summary>
      /// <param name="checkConsistencyMethodData">Dictionary of all method arguments.</param>
      /// <param name="port">The port itself.</param>
      private void CheckTopologyDiscovery(ICheckConsistencyMethodData checkConsistencyMethodData, ITypedModelObjectPNPort port)
      {
         // mrpSupported is true when the interface role is not Off. MRP support itself is not read
         // here.
         bool mrpSupported = (port.PNInterface.PnMrpRole != (uint)PnMrpRole.Off);
         // The boundary condition needs both the interface's PTP boundary support and the port's
         // boundary set to end of topology discovery. Only when both this and a non-Off role hold
         // is an error logged.
         bool portBoundary = ((port.PNInterface.PnPTPBoundarySupported) && (port.PnPTPBoundary == (uint)PnEquipmentTopologyDiscoveryPTCPStatus.EndOfTopologyDiscoveryPTCPInstance));

         if (mrpSupported && portBoundary)
         {
            checkConsistencyMethodData.Log(checkConsistencyMethodData.ConfigObject, "PnFunctionsInterfaceSubmodulesFeedback", "CC_MRP_PORT_ENDOFTOPOLOGYDISCOVERY",
                                           new MessageCellParameters(null, PortUtility.GetPortName(checkConsistencyMethodData.ConfigObject)), (GetAccName(port) + GetPortOptionsSectionId(checkConsistencyMethodData.ConfigObject)));
            checkConsistencyMethodData.SetReturnCode(checkConsistencyMethodData.ConfigObject, ActionReturnCode.Error);
         }
      }

      /// <summary>
      /// Checks whether a selected ring port can be deactivated.
      /// </summary>
      /// <param name="checkConsistencyMethodData">Dictionary of all method arguments.</param>
      /// <param name="port">The port itself.</param>
      private void CheckRingPortSetting(ICheckConsistencyMethodData checkConsistencyMethodData, ITypedModelObjectPNPort port)
      {
         // Only deactivated ports are examined. A deactivated selected ring port on an interface
         // whose role is not Off is an error.
         if (!port.PnPortDeactivated)
         {
            return;
         }

         if (port.PNInterface.PnMrpRole == (uint)PnMrpRole.Off)
         {
            return; // OPT!: Go to the next port.
         }
         // Unlike the other messages, this one targets a location navigator for the port and
         // passes no section id.
         checkConsistencyMethodData.Log(checkConsistencyMethodData.ConfigObject, "PnFunctionsInterfaceSubmodulesFeedback", "CC_Msg_DisabledPortUsed",
                                new MessageCellParameters(checkConsistencyMethodData.ConfigObject.HwcnBasicsFacade.CreateLocationNavigator(
                                checkConsistencyMethodData.ConfigObject, null, null), PortUtility.GetPortName(checkConsistencyMethodData.ConfigObject)),
                                null);
         checkConsistencyMethodData.SetReturnCode(checkConsistencyMethodData.ConfigObject, ActionReturnCode.Error);
      }

      /// <summary>
      /// Checks if the port is a ring port whether it's allowed and possible that the port will be a ring port or not.
      /// </summary>
      /// <param name="checkConsistencyMethodData">Dictionary of all method arguments.</param>
      /// <param name="port">The port itself.</param>
      private void CheckRingPortConfig(ICheckConsistencyMethodData checkConsistencyMethodData, ITypedModelObjectPNPort port)
      {
         // This is reached only for ports that are not selected ring ports. An error arises only
         // when the port cannot take a ring configuration but is still a default ring port.
         if (port.PnMrpSupportsRingConfig)
         {
            return;
         }

         if (!port.PnMrpIsDefaultRingPort)
         {
            return;
         }

         IConfigBase interfaceSubmod = NavigationUtilities.GetInterfaceOfPort(checkConsistencyMethodData.ConfigObject);

         // The message is logged on the interface submodule and points to the media redundancy
         // section, while the Error return code is set on the port.
         checkConsistencyMethodData.Log(interfaceSubmod, "PnFunctionsInterfaceSubmodulesFeedback", "CC_MRP_PORT_SHOULDBESELECTED", new MessageCellParameters(null, PortUtility.GetPortName(checkConsistencyMethodData.ConfigObject)), "sec_MediaRedundancyHeader");
         checkConsistencyMethodData.SetReturnCode(checkConsistencyMethodData.ConfigObject, ActionReturnCode.Error);
      }

      /// <summary>
      /// Returns the accName of the passed port port
      /// </summary>
      /// <param name="port">The port itself.</param>
      /// <returns>The accName string</returns>
      private string GetAccName(ITypedModelObjectPNPort port)
      {
         if (port.PNInterface != null)
         {
            // For example, interface number 1 and port number 2 give "X1_Port_2".
            return $"X{port.PNInterface.PnInterfaceNumber}_Port_{port.PnPortNumber}";
         }

         // Without an interface, the fixed name "X0_Port_1" is returned.
         return $"X0_Port_1";
      }

      /// <summary>
      /// Returns the section id for the port interconnection section, either for a PDEV port or a device port.
      /// </summary>
      /// <returns>The section id of the port interconnection section.</returns>
      private string GetPortInterconnectionSectionId(IConfigBase port)
      {
         // Without AcfPnBasicPort, the result is the tool changer section if multiple connections
         // are enabled, and the plain interconnection section otherwise. With AcfPnBasicPort, it
         // is always the section without PDEV.
         if (port.AcfManager.GetAcfByName("AcfPnBasicPort") == null)
         {
            if (!port.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled", new AttributeAccessCode(), false))
            {
               return "sec_PortInterconnectionHeader";
            }

            return "sec_ToolChangerHeader";
         }

         return "sec_PortInterconnectionWithoutPDEVHeader";
      }

      /// <summary>
      /// Returns the section id for the port option section, either for a PDEV port or a device port.
      /// </summary>
      /// <returns>The section id of the port option section.</returns>
      private string GetPortOptionsSectionId(IConfigBase port)
      {
         // The section without PDEV is chosen when AcfPnBasicPort is present, and the plain port
         // options section otherwise.
         if (port.AcfManager.GetAcfByName("AcfPnBasicPort") != null)
         {
            return "sec_PortOptionsWithoutPDEVHeader";
         }

         return "sec_PortOptionsHeader";
      }

      /// <summary>
      /// Returns the object on which an attribute set by upload or import is to be set.
      /// </summary>
      /// <param name="configObject">The port.</param>
      /// <param name="attributeName">Name of the attribute.</param>
      /// <returns>The port for PnMrpIsSelectedRingPort, otherwise null.</returns>
      public IConfigObject GetObjectToSetUploadImportAttribute(IConfigBase configObject, string attributeName)
      {
         // Only PnMrpIsSelectedRingPort is redirected, to the port itself. The cast throws if the
         // object is not an IConfigObject. All other names return null.
         if (attributeName == "PnMrpIsSelectedRingPort")
         {
            return (IConfigObject)configObject;
         }

         return null;
      }

      /// <summary>
      /// Checks whether an attribute needs to be handled in a special way by Upload Import.
      /// </summary>
      /// <param name="configObject">The config object port.</param>
      /// <param name="attributeName">The name of the attribute.</param>
      /// <param name="attributeValue">The value of the attribute.</param>
      /// <returns>true whether the attribute was set in a special way otherwise false.</returns>
      public bool CheckAndSetSpecialUploadImportAttribute(IConfigBase configObject, string attributeName, object attributeValue)
      {
         // Returning true tells the caller that the attribute was handled here. Any name not
         // listed returns false.
         switch (attributeName)
         {
            case "PnMrpDomain":
               AddVirtualAttribute(configObject, attributeName, attributeValue);
               return true;
            case "PnMrpInstanceNumber":
               CreatePortToInstanceRelation(configObject, attributeValue);
               return true;
            default:
               return false;
         }
      }

      /// <summary>
      /// The Acf performs specific tasks in the interface on which it is plugged in
      /// </summary>
      /// <param name="configObject">The config object port.</param>
      public void FurtherNecessaryFinalizations(IConfigBase configObject)
      {
         if (configObject==null)
         {
            throw new ArgumentNullException("configObject");
         }

         AttributeAccessCode settings = new AttributeAccessCode();

         IConfigBase interfaceSubmod = NavigationUtilities.GetInterfaceOfPort(configObject);

         // Interfaces whose PnMrpMaxInstances is 0 or 1, including when the attribute is missing,
         // need no domain linking.
         if (interfaceSubmod.AttributeAccess.GetAnyAttribute<uint>("PnMrpMaxInstances", settings, 0) <= 1)
         {
            return; // No multiple instances
         }

         // The collection is disposed after use. Only the first linked domain instance is passed
         // on, even if the port has several.
         using (ICoreObjectCollection instanceObjectCollection = configObject.CoreObject.GetLinkedObjects(DeviceItemBaseData.PortToDomainInstances))
         {
            if (instanceObjectCollection.Count == 0)
            {
               return;
            }

            CreateDomainInstanceToDomainRelation(configObject, interfaceSubmod, instanceObjectCollection[0]);
         }
      }
      
      /// <summary>
      /// Creates the domain instance to domain relation.
      /// </summary>
      /// <param name="portSubmodule">The port submodule.</param>
      /// <param name="interfaceSubmodule">The interface submodule.</param>
      /// <param name="instanceObject">The instance object.</param>
      protected void CreateDomainInstanceToDomainRelation(IConfigBase portSubmodule, IConfigBase interfaceSubmodule, ICoreObject instanceObject)
      {
         if (portSubmodule == null)
         {
            throw new ArgumentNullException("portSubmodule");
         }

         if (instanceObject == null)
         {
            throw new ArgumentNullException("instanceObject");
         }

         if (interfaceSubmodule == null)
         {
            throw new ArgumentNullException("interfaceSubmodule");
         }

         AttributeAccessCode settings = new AttributeAccessCode();

         // The wanted domain name comes from the port's PnMrpDomain attribute, which
         // CheckAndSetSpecialUploadImportAttribute adds during import. It defaults to an empty
         // string.
         string domainName = portSubmodule.AttributeAccess.GetAnyAttribute<string>("PnMrpDomain", settings.GetNew(), string.Empty);

         IConfigObject selectedDomainConfig = MultipleMrpUtilities.GetMrpDomainOfInterface(interfaceSubmodule, domainName);

         ICoreObject linkedDomain = instanceObject.GetLinkedObject(DomainData.InRelations.DomainInstanceToDomain);

         // If the instance is already linked to the domain that the interface resolves for this
         // name, nothing changes.
         if ((selectedDomainConfig != null) && (linkedDomain != null) && (selectedDomainConfig.ConfigObject.CoreObject.Id == linkedDomain.Id))
         {
            return;
         }

         // A different existing link is replaced by the resolved domain. If a domain resolves but
         // the instance has no link yet, neither branch runs and no link is added.
         if ((selectedDomainConfig != null) && (linkedDomain != null))
         {
            instanceObject.RemoveLink(DomainData.InRelations.DomainInstanceToDomain, linkedDomain);
            instanceObject.AddLink(DomainData.InRelations.DomainInstanceToDomain, selectedDomainConfig.ConfigObject.CoreObject);
         }
         else if (selectedDomainConfig == null)
         {
            // When the interface resolves no domain, the subnet of the interface's node is
            // searched for a Device-type domain with the wanted name.
            using (ICoreObjectCollection domains = NavigationUtilities.GetSubnet(NavigationUtilities.GetNode(interfaceSubmodule.ConfigObject, Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess.NodeType.Interface)).CoreObject.GetLinkedObjects(SubnetData.Domains))
            {
               foreach (ICoreObject domain in domains)
               {
                  if ((Convert.ToByte(PnDomainType.Device) ==
                   interfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetLeanConfigObject(domain).AttributeAccess.GetAnyAttribute<byte>(
                      "PnDomainType", new AttributeAccessCode(), (byte)0))
                   &&
                   (AttributeUtilities.GetName(domain) == domainName))
                  {
                     // The first match is linked to the instance and to the interface's Domains.
                     // Any earlier instance link is removed only after the new one is added.
                     instanceObject.AddLink(DomainData.InRelations.DomainInstanceToDomain, domain);
                     interfaceSubmodule.ConfigObject.CoreObject.AddLink(DeviceItemBaseData.Domains, domain);

                     if (linkedDomain != null)
                     {
                        instanceObject.RemoveLink(DomainData.InRelations.DomainInstanceToDomain, linkedDomain);
                     }

                     // The search stops at the first match. If nothing matches, all links stay
                     // unchanged.
                     return;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Adds the virtual attribute.
      /// </summary>
      /// <param name="port">The port.</param>
      /// <param name="attributeName">Name of the attribut.</param>
      /// <param name="attributeValue">The attribute value.</param>
      protected void AddVirtualAttribute(IConfigBase port, string attributeName, object attributeValue)
      {
         if (attributeValue == null)
         {
            throw new ArgumentNullException("attributeValue");
         }

         if (port == null)
         {
            throw new ArgumentNullException("port");
         }

         // Only string values are added as attributes. Values of any other type are ignored
         // without an error, and a null value or port throws before this point.
         if (attributeValue.GetType().ToString() == "System.String")
         {
            port.AttributeAccess.AddAnyAttribute<string>(attributeName, null, (string)attributeValue, true, false);
         }
      }

      /// <summary>
      /// Creates the port to (MRP) instance relation on new.
      /// </summary>
      /// <param name="port">The port.</param>
      /// <param name="instanceNumber">The MRP instance number.</param>
      protected void CreatePortToInstanceRelation(IConfigBase port, object instanceNumber)
      {
         // Only a boxed byte is accepted, so a value of 2 arriving as an int is ignored. A byte 2
         // looks up instance 2 on the port's interface and links the port to it.
         if ((port != null) && (instanceNumber is byte))
         {
            ICoreObject instance = new MultipleMrpInterfaceSubmoduleHandler(NavigationUtilities.GetInterfaceOfPort(port)).GetInstanceOfInterface(Convert.ToInt32(instanceNumber));
            port.CoreObject.AddLink(DeviceItemBaseData.PortToDomainInstances, instance);
         }
      }
      #endregion
   }
}
