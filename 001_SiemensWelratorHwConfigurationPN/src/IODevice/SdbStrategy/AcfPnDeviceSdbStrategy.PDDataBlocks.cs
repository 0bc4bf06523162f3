/*
 * Builds the parameter datasets and address table entries that describe a device's interface and
 * ports. Each Add method gets a byte array, either by calling a named generic method on a config
 * object (CreateMethodData, then CallMethod, then reading an argument or the return value) or from
 * an SdbUtility or Utility helper. It wraps that array in a ParameterDatasetStruct with a fixed
 * dataset number and appends it to the ParameterDataBlockStruct the caller passes by ref.
 * GetLogicalAddressBlocks copies the caller's offset and dataset counters into properties,
 * rebuilds the shared Addresses list, and hands the counters back. CreateStationProxyAddressEntry
 * and SetAddressesFor4100CPU read Addresses[1], so Addresses must already hold at least two
 * entries when they run.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Acf.LogicAspects;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Model.Extensions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy
{
    internal partial class AcfPnDeviceSdbStrategy : AcfBase, IPnDeviceUploadStrategyScopeExtension
    {
        /// <summary>
        /// Appends the per-port datasets only when an interface is found for the port and the class
        /// field interfaceSubmodule passes both PDEV checks. The interface found for the port is
        /// only tested for null; the PDEV checks use the field.
        /// </summary>
        private void GetParam_GetPDDataBlocksForPort(IConfigBase portSubmodule, ref ParameterDataBlockStruct paramDataBlock)
        {
            if (NavigationUtilities.GetInterfaceOfPort(portSubmodule.ConfigObject.CoreObject) != null && AttributeUtilities.IsDecentralPDEV(interfaceSubmodule))
            {
                if (!GeneralUtilities.IsPDEVDevice(interfaceSubmodule)) // for AtPe only
                    return;

                // Datasets are appended in this fixed order: adjust, check, MRP adjust, MRP-IC
                // adjust, MRP-IC check, FO adjust, FO check, SFP check. Each one adds nothing when
                // its data comes back null, so the block can end up holding any subset of them,
                // still in this order.
                AddPDPortDataAdjust(ref paramDataBlock, portSubmodule);
                AddPDPortDataCheck(ref paramDataBlock, portSubmodule);
                AddPDPortMrpDataAdjust(ref paramDataBlock, portSubmodule);
                AddPDPortMrpIcDataAdjust(ref paramDataBlock, portSubmodule);
                AddPDPortMrpIcDataCheck(ref paramDataBlock, portSubmodule);
                AddPDPortFODataAdjust(ref paramDataBlock, portSubmodule);
                AddPDPortFODataCheck(ref paramDataBlock, portSubmodule);

                AddPDPortSFPDataCheck(ref paramDataBlock, portSubmodule);
            }
        }

        #region Device-Synchronisation

        /// <summary>
        /// Calculate the block for the data record "PD-SyncData"
        /// </summary>
        /// <param name="paramDataBlock">Gefundene Baugruppen werden als Block angehängt.</param>
        protected virtual void AddPDSyncData(ref ParameterDataBlockStruct paramDataBlock)
        {
            // A failed CallMethod throws, but a successful call that yields no byte array adds
            // nothing. This lets a caller tell a broken query apart from a device that simply has
            // no sync data.
            IMethodData methodData = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetPdSyncDataParameters";
            if (interfaceSubmodule.BaseActions.CallMethod(methodData))
            {
                byte[] pdSyncData = methodData.Arguments["PdSyncDataStructEntry"] as byte[];
                if (pdSyncData != null)
                {
                    // This dataset and the sync time dataset use the parameterless constructor.
                    // The MRP, IR subframe, interface adjust and SNMP datasets are built with the
                    // true argument instead.
                    ParameterDatasetStruct paramDataset = new ParameterDatasetStruct();
                    paramDataset.ParaDSNumber = 32813; // 0x80ED
                    paramDataset.AddParaBlock(pdSyncData);
                    paramDataBlock.AddParamDSBlock(paramDataset);
                }
            }
            else
            {
                throw new PNFunctionsException("GenericMethod: GetPdSyncDataParametersfailed.");
            }
        }

        private void AddPDSyncTime(ref ParameterDataBlockStruct paramDataBlock)
        {
            // Follows the same pattern as AddPDSyncData. Note that the output keys differ in case
            // ("PdSyncDataStructEntry" here and "PDSyncTimeStructEntry" below), so each key must
            // stay exactly as the called method writes it.
            IMethodData methodData = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetPdSyncTimeParameters";
            if (interfaceSubmodule.BaseActions.CallMethod(methodData))
            {
                byte[] pdSyncTime = methodData.Arguments["PDSyncTimeStructEntry"] as byte[];

                if (pdSyncTime != null)
                {
                    ParameterDatasetStruct paramDataset = new ParameterDatasetStruct();
                    paramDataset.ParaDSNumber = 32814; // 0x80EE
                    paramDataset.AddParaBlock(pdSyncTime);
                    paramDataBlock.AddParamDSBlock(paramDataset);
                }
            }
            else
            {
                throw new PNFunctionsException("GenericMethod: GetPdSyncTimeParametersfailed.");
            }
        }

        #endregion

        private void AddPDInterfaceMrpDataCheck(ref ParameterDataBlockStruct paramDataBlock)
        {
            bool ok;
            // The helper reports success through ok and returns the data separately. Both must
            // hold: ok being false or the data being null skips the dataset without an exception,
            // unlike the sync methods.
            byte[] mrpData = SdbUtility.GetPDInterfaceMrpDataCheck(interfaceSubmodule, out ok);
            if (ok && (mrpData != null))
            {
                ParameterDatasetStruct paramDataset = new ParameterDatasetStruct(true);
                paramDataset.ParaDSNumber = 32849; // 0x8051 InterfaceMrpDataCheck
                paramDataset.AddParaBlock(mrpData);
                paramDataBlock.AddParamDSBlock(paramDataset);
            }
        }

        private void AddPDInterfaceMrpDataAdjust(ref ParameterDataBlockStruct paramDataBlock)
        {
            bool ok;
            // Mirrors AddPDInterfaceMrpDataCheck, with dataset 32850 in place of 32849.
            byte[] mrpData = SdbUtility.GetPDInterfaceMrpDataAdjust(interfaceSubmodule, out ok);
            if (ok && (mrpData != null))
            {
                ParameterDatasetStruct paramDataset = new ParameterDatasetStruct(true);
                paramDataset.ParaDSNumber = 32850; // 0x8052 InterfaceMrpDataAdjust
                paramDataset.AddParaBlock(mrpData);
                paramDataBlock.AddParamDSBlock(paramDataset);
            }
        }

        private void AddPDFSUDataAdjust(ref ParameterDataBlockStruct paramDataBlock)
        {
            // The dataset number and content come entirely from Utility.GetPDFSUDataAdjust, and
            // the result is appended without any check here.
            ParameterDatasetStruct paramDataset = Utility.GetPDFSUDataAdjust(interfaceSubmodule);
            paramDataBlock.AddParamDSBlock(paramDataset);
        }

        private void AddPDIRSubframeData(ref ParameterDataBlockStruct paramDataBlock)
        {
            // Has no success flag; a null array is the only signal that there is nothing to add.
            byte[] pdIRSubframeData = SdbUtility.GetPDIRSubframeData(interfaceSubmodule);
            if (pdIRSubframeData != null)
            {
                ParameterDatasetStruct paramDataset = new ParameterDatasetStruct(true);
                paramDataset.ParaDSNumber = 32800; // 0x8020
                paramDataset.AddParaBlock(pdIRSubframeData);
                paramDataBlock.AddParamDSBlock(paramDataset);
            }
        }

        private void AddPDInterfaceAdjust(ref ParameterDataBlockStruct paramDataBlock)
        {
            bool ok = false;
            // Same guard as the MRP methods, written as an early return. ParaDSIdentifier is set
            // to 0 explicitly here.
            byte[] interfaceData = SdbUtility.GetPDInterfaceAdjustBlock(interfaceSubmodule, out ok);
            if (!ok || interfaceData == null)
                return;

            ParameterDatasetStruct paramDataset = new ParameterDatasetStruct(true);
            paramDataset.ParaDSNumber = 32881; // 0x8071
            paramDataset.ParaDSIdentifier = 0;
            paramDataset.AddParaBlock(interfaceData);
            paramDataBlock.AddParamDSBlock(paramDataset);
        }

        private void AddCIMSNMPAdjust(ref ParameterDataBlockStruct paramDataBlock)
        {
            // The SNMP record is requested from the head module, or from the CPU when there is no
            // head module. When neither exists, nothing is added.
            IConfigObject module = NavigationUtilities.GetHeadmodule(interfaceSubmodule);
            if (module == null)
            {
                module = NavigationUtilities.GetCpu(interfaceSubmodule);
                if (module == null)
                    return;
            }

            IMethodData methodData = module.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetCimSnmpAdjustRecord";
            // Passes the interface's core object so the called method knows which interface the
            // record is for.
            methodData.Arguments["ConnectedInterface"] = interfaceSubmodule.CoreObject;
            
            // The && order matters: ReturnValue is checked for null before it is cast. A
            // zero-length array (Length 0) is skipped, so an empty dataset is never appended. A
            // ReturnValue that is not a byte[] makes the cast throw.
            if (module.BaseActions.CallMethod(methodData) && methodData.ReturnValue != null && ((byte[])methodData.ReturnValue).Length > 0)
            {
                ParameterDatasetStruct paramDataset = new ParameterDatasetStruct(true);
                paramDataset.ParaDSNumber = 33280; // 0x8200
                paramDataset.ParaDSIdentifier = 0;
                paramDataset.AddParaBlock((byte[])methodData.ReturnValue);
                paramDataBlock.AddParamDSBlock(paramDataset);
            }
        }
        
        /// <summary>
        /// Static, so it sees only the port passed in and no instance state. The port's
        /// GetPortParameterBlocks method is told which dataset to build through SelectedDataset,
        /// reports success as a boxed bool in ReturnValue, and delivers the bytes in
        /// PdPortDataBlockEntry.
        /// </summary>
        static void AddPDPortDataAdjust(ref ParameterDataBlockStruct paramDataBlock, IConfigBase portModule)
        {
            byte[] pdPortDataAdjust = null;

            IMethodData methodData = portModule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetPortParameterBlocks";
            methodData.Arguments["SelectedDataset"] = 32815; //PortDataAdjust 0x802F
            methodData.Arguments["InterfaceType"] = AttributeValues.PnInterfaceType.Standard;
            // Because of the short-circuit, ReturnValue is read only after CallMethod succeeds. It
            // is then unboxed, so it must hold a bool at that point.
            if (portModule.BaseActions.CallMethod(methodData) && (Boolean)methodData.ReturnValue)
                pdPortDataAdjust = methodData.Arguments["PdPortDataBlockEntry"] as byte[];

            if (pdPortDataAdjust != null)
            {
                // The bytes go in through the constructor here, whereas the interface-level
                // methods call AddParaBlock after construction.
                ParameterDatasetStruct paramDataset = new ParameterDatasetStruct(pdPortDataAdjust, true);
                paramDataset.ParaDSNumber = 32815; //PortDataAdjust 0x802F
                paramDataset.ParaDSIdentifier = 0;
                paramDataBlock.AddParamDSBlock(paramDataset);
            }
        }

        static void AddPDPortDataCheck(ref ParameterDataBlockStruct paramDataBlock, IConfigBase portModule)
        {
            byte[] data = null;

            // Identical to AddPDPortDataAdjust except for SelectedDataset and the dataset number,
            // which must stay equal to each other (32811 in both places).
            IMethodData methodData = portModule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetPortParameterBlocks";
            methodData.Arguments["SelectedDataset"] = 32811; //PortDataCheck 0x802B
            methodData.Arguments["InterfaceType"] = AttributeValues.PnInterfaceType.Standard;
            if (portModule.BaseActions.CallMethod(methodData) && (Boolean)methodData.ReturnValue)
                data = methodData.Arguments["PdPortDataBlockEntry"] as byte[];

            if (data != null)
            {
                ParameterDatasetStruct paramDataset = new ParameterDatasetStruct(data, true);
                paramDataset.ParaDSNumber = 32811; //PortDataCheck 0x802B
                paramDataset.ParaDSIdentifier = 0;
                paramDataBlock.AddParamDSBlock(paramDataset);
            }
        }

        private static void AddPDPortFODataAdjust(ref ParameterDataBlockStruct paramDataBlock, IConfigBase portModule)
        {
            byte[] data = null;

            // Unlike the adjust and check queries, the FO queries pass no InterfaceType argument.
            IMethodData methodData = portModule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetPortParameterBlocks";
            methodData.Arguments["SelectedDataset"] = 32866; //PortFODataAdjust 0x8062
            if (portModule.BaseActions.CallMethod(methodData) && (Boolean)methodData.ReturnValue)
                data = methodData.Arguments["PdPortDataBlockEntry"] as byte[];

            if (data != null)
            {
                ParameterDatasetStruct paramDataset = new ParameterDatasetStruct(data, true);
                paramDataset.ParaDSNumber = 32866; //PortFODataAdjust 0x8062
                paramDataset.ParaDSIdentifier = 0;
                paramDataBlock.AddParamDSBlock(paramDataset);
            }
        }

        private static void AddPDPortFODataCheck(ref ParameterDataBlockStruct paramDataBlock, IConfigBase portModule)
        {
            byte[] data = null;

            // Same query as AddPDPortFODataAdjust with dataset 32865. In
            // GetParam_GetPDDataBlocksForPort it runs after the FO adjust dataset.
            IMethodData methodData = portModule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetPortParameterBlocks";
            methodData.Arguments["SelectedDataset"] = 32865; //PortFODataCheck 0x8061
            if (portModule.BaseActions.CallMethod(methodData) && (Boolean)methodData.ReturnValue)
                data = methodData.Arguments["PdPortDataBlockEntry"] as byte[];

            if (data != null)
            {
                ParameterDatasetStruct paramDataset = new ParameterDatasetStruct(data, true);
                paramDataset.ParaDSNumber = 32865; //PortFODataCheck 0x8061
                paramDataset.ParaDSIdentifier = 0;
                paramDataBlock.AddParamDSBlock(paramDataset);
            }
        }

        private static void AddPDPortMrpDataAdjust(ref ParameterDataBlockStruct paramDataBlock, IConfigBase portModule)
        {
            byte[] data = null;

            // Calls a separate method without SelectedDataset, so the dataset number 32851 is set
            // only on the result. The output key is spelled "PDPortMrpDataBlockEntry", which
            // differs in case from the key used by the other port queries.
            IMethodData methodData = portModule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetPortMrpParameterBlocks";
            if (portModule.BaseActions.CallMethod(methodData) && (Boolean)methodData.ReturnValue)
                data = methodData.Arguments["PDPortMrpDataBlockEntry"] as byte[];
         
            if (data != null)
            {
                ParameterDatasetStruct paramDataset = new ParameterDatasetStruct(data, true);
                paramDataset.ParaDSNumber = 32851; //PortMrpDataAdjust 0x8053
                paramDataset.ParaDSIdentifier = 0;
                paramDataBlock.AddParamDSBlock(paramDataset);
            }
        }

        private static void AddPDPortMrpIcDataCheck(ref ParameterDataBlockStruct paramDataBlock, IConfigBase portModule)
        {
            byte[] data = null;

            // Called after AddPDPortMrpIcDataAdjust in GetParam_GetPDDataBlocksForPort, so in the
            // block the check dataset 32854 follows the adjust dataset 32853.
            IMethodData methodData = portModule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetPortMrpIcCheckParameterBlocks";
            if (portModule.BaseActions.CallMethod(methodData) && (Boolean)methodData.ReturnValue)
                data = methodData.Arguments["PDPortMrpIcCheckDataBlockEntry"] as byte[];
          
            if (data != null)
            {
                ParameterDatasetStruct paramDataset = new ParameterDatasetStruct(data, true);
                paramDataset.ParaDSNumber = 32854; //PortMrpIcCheckDataBlockEntry 0x8056
                paramDataset.ParaDSIdentifier = 0;
                paramDataBlock.AddParamDSBlock(paramDataset);
            }
        }

        private static void AddPDPortMrpIcDataAdjust(ref ParameterDataBlockStruct paramDataBlock, IConfigBase portModule)
        {
            byte[] data = null;

            // Reads its bytes from "PDPortMrpIcAdjustDataBlockEntry", a key of its own. A false
            // ReturnValue or missing bytes adds nothing.
            IMethodData methodData = portModule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetPortMrpIcAdjustParameterBlocks";
            if (portModule.BaseActions.CallMethod(methodData) && (Boolean)methodData.ReturnValue)
                data = methodData.Arguments["PDPortMrpIcAdjustDataBlockEntry"] as byte[];
          
            if (data != null)
            {
                ParameterDatasetStruct paramDataset = new ParameterDatasetStruct(data, true);
                paramDataset.ParaDSNumber = 32853; //PortMrpIcAdjustDataBlockEntry 0x8055
                paramDataset.ParaDSIdentifier = 0;
                paramDataBlock.AddParamDSBlock(paramDataset);
            }
        }

        private static void AddPDPortSFPDataCheck(ref ParameterDataBlockStruct paramDataBlock, IConfigBase portModule)
        {
            byte[] data = null;

            IMethodData methodData = portModule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetPortParameterBlocks";
            // SelectedDataset is boxed as a uint (32867U) here, while the other port queries box
            // an int, so the called method receives a different runtime type for this dataset.
            methodData.Arguments["SelectedDataset"] = 32867U;//PortDataCheckSfp
            if (portModule.BaseActions.CallMethod(methodData) && (Boolean)methodData.ReturnValue)
                data = methodData.Arguments["PdPortDataBlockEntry"] as byte[];

            if (data != null)
            {
                ParameterDatasetStruct paramDataset = new ParameterDatasetStruct(data, true);
                // 32867 is 0x8063, the number that follows the FO datasets 0x8061 and 0x8062.
                paramDataset.ParaDSNumber = 32867;//PortDataCheckSfp
                paramDataset.ParaDSIdentifier = 0;
                paramDataBlock.AddParamDSBlock(paramDataset);
            }
        }

        private bool IsRTSync()
        {
            // True only when the interface is synchronized and the attribute value equals 3
            // exactly. Any other value, including the 0 passed as the default, yields false.
            if (SdbUtility.IsSynchronized(interfaceSubmodule, AttributeValues.PnInterfaceType.Standard))
            {
                var access = new AttributeAccessCode();
                return ((uint)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIrtSupportedSyncProtocols", access, 0)) == 3;
            }
            return false;
        }

        #region IPnDeviceUploadStrategyScopeExtension implementiation
        /// <summary>
        /// GetLogicalAddressBlocks clears and refills this list, and CreateStationProxyAddressEntry
        /// inserts into it. Assigning a new list therefore changes which list those methods fill.
        /// </summary>
        public IList<AddressTableEntryStruct> Addresses
        {
            get { return m_listAddresses; }
            set { m_listAddresses = value; }
        }
        /// <summary>
        /// These counters are written from the ref arguments at the start of
        /// GetLogicalAddressBlocks, can be advanced while entries are created, and are copied back
        /// to the ref arguments at the end.
        /// </summary>
        public int offsetVGAInput
        {
            get{ return m_offsetVGAInput;}
            set{ m_offsetVGAInput = value;}
        }

        public int offsetVGAOutput
        {
            get{ return m_offsetVGAOutput;}
            set{ m_offsetVGAOutput = value;}
        }
        public int offsetDSNr
        {
            get { return m_offsetDSNr; }
            set { m_offsetDSNr = value; }
        }

        public int InputDSNr
        {
            get { return m_InputDSNr; }
            set { m_InputDSNr = value; }
        }

        public int OutputDSNr
        {
            get { return m_OutputDSNr; }
            set { m_OutputDSNr = value; }
        }

        public bool IsControllerAsomBased
        {
            get
            {
                // False when no controller interface is set, so no container check is made.
                return (controllerInterfaceSubmodule != null) && GeneralUtilities.IsContainerAsomBased(controllerInterfaceSubmodule.CoreObject);
            }
        }


        /// <summary>
        /// Gives a List of address entries
        /// </summary>
        /// <returns>empty list if no logical address blocks could be created</returns>
        public virtual IList<byte[]> GetLogicalAddressBlocks(
            object module,
            ref int offsetVGAIn,
            ref int offsetVGAOut,
            ref int inputDSNr,
            ref int outputDSNr,
            bool vgaGenerationForIOXSDisabled,
            bool preConditionForInputAddressIsTheFirstInAddressTable)
        {
            // Example: with offsetVGAIn = 10, if CreateLogicalAddressBlocks fails, the empty list
            // is returned before the write-back below. The caller's offsetVGAIn stays 10 even if
            // offsetVGAInput has moved, and Addresses keeps whatever entries were created.
            IList<byte[]> logicalAddressBlocks = new List<byte[]>();
            offsetVGAInput = offsetVGAIn;
            offsetVGAOutput = offsetVGAOut;
            InputDSNr = inputDSNr;
            OutputDSNr = outputDSNr;
            // Clearing first keeps entries built for a previous module out of this module's
            // result.
            Addresses.Clear();

            // for uploadStrategy that is not DxPrototypeBased; does nothing for an uploadStrategy that is DxPrototypeBased
            CreateAddressEntries((IConfigObject)module, vgaGenerationForIOXSDisabled, preConditionForInputAddressIsTheFirstInAddressTable);

            if (!CreateLogicalAddressBlocks(module, preConditionForInputAddressIsTheFirstInAddressTable))
                return logicalAddressBlocks;

            // Entries are converted in list order, so an entry inserted at index 0 by
            // CreateStationProxyAddressEntry comes out as the first byte array.
            foreach (var addressBlock in Addresses)
            {
                logicalAddressBlocks.Add(addressBlock.ToByteArray);
            }

            // Hands the possibly advanced counters back to the caller, so the next module
            // continues from where this one stopped.
            offsetVGAIn = offsetVGAInput;
            offsetVGAOut = offsetVGAOutput;
            inputDSNr = InputDSNr;
            outputDSNr = OutputDSNr;

            return logicalAddressBlocks;
         }


        /// <summary>
        /// Picks the address object used as a module's base or diagnostic address. It returns the
        /// input address object directly when inputs come first in the table (this may be null).
        /// Otherwise it applies the head-module and IDevice special cases and finally combines the
        /// input and output objects.
        /// </summary>
        private static IPropertyContainer GetBaseAddressPC(IConfigBase module, IConfigBase interfaceSubmodule, AttributeValues.IoType ioType, bool inputAddressIsTheFirstInAddressTable)
        {
            IPropertyContainer inputAddressObject;
            IPropertyContainer outputAddressObject;
            bool hasInputAndOutput;
            AddressUtility.GetAddressObjectsOfModule(module.ConfigObject.CoreObject, out inputAddressObject,
                                                     out outputAddressObject, out hasInputAndOutput);

            if (inputAddressIsTheFirstInAddressTable)
            {
                return inputAddressObject;
            }

            #region special cases for diagnostic address

            // For a head module, the first non-interface submodule in sorted order supplies the
            // addresses instead. If every submodule is an interface submodule, the module's own
            // address objects remain.
            if (DeviceItemType.IsHeadmodule(module.ConfigObject))  // special case for mix module, AtPu headmodule containing decAI
            {
                // take subModule as module to find the correct input and output address
                IList<IConfigBase> subModules = PnNavigationUtility.GetSubmodulesSorted(module.ConfigObject);
                foreach (IConfigBase sM in subModules)
                {
                    if(!DeviceItemType.Get(sM).InterfaceSubmodule)
                    {
                        AddressUtility.GetAddressObjectsOfModule(sM.CoreObject, out inputAddressObject,
                                                     out outputAddressObject, out hasInputAndOutput);
                        break;
                    }
                }
            }

            if ((ioType == AttributeValues.IoType.Inputs) && (NavigationUtilities.GetVirtualIDevice(interfaceSubmodule.ConfigObject) != null))
            {
                var access = new AttributeAccessCode();
                // The diagnostic address is skipped only when PnIDeviceModus3 is true and the
                // module is both virtual and a submodule. If any one of these fails, the
                // diagnostic address is returned instead.
                if (!interfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIDeviceModus3", access, false) ||
                    !DeviceItemType.IsVirtual(module) || !DeviceItemType.IsSubModule(module))
                {
                    return SdbUtility.GetDiagAddrIfPdevParamDecentral(module.ConfigObject);
                }
            }
            #endregion

            // Returns null when the module has neither an input nor an output address object.
            if ((inputAddressObject != null) || (outputAddressObject != null))
            {
                return AddressUtility.GetBaseAddressObject(inputAddressObject, outputAddressObject);
            }

            return null;
        }

        protected void CreateStationProxyAddressEntry(IConfigObject module)
        {
            // The template defaults to the second entry, so Addresses must hold at least two
            // entries before this method is called.
            var firstSubmoduleAddressBlock = Addresses[1];

            if (IsInputAddressPreferredAsDiagAddress())
            {
                 IList<IConfigBase> subModules = PnNavigationUtility.GetSubmodules(module, true);

                 // For a mixed module where input addresses are preferred, the first entry with
                 // IOIdentifier 0 becomes the template. The scan includes index 0, and if no input
                 // entry is found the template stays Addresses[1].
                 if (subModules != null && subModules.Count > 0 && IsMixedModule(subModules))
                 {
                     foreach (var addrBlock in Addresses)
                     {
                         if (addrBlock.IOIdentifier == 0) // input address
                         {
                             firstSubmoduleAddressBlock = addrBlock;
                             break;
                         }
                     }
                 }
            }

            var addressBlock = new AddressTableEntryStruct();
            // Starts the new entry from the template's data. The assignments below then overwrite
            // slot, subslot, virtual address, IOPS/IOCS, dataset and consistency fields, so only
            // the fields not set here keep the template's values.
            firstSubmoduleAddressBlock.CopyData(addressBlock.ToByteArray);
            addressBlock.SlotNumber = GetSlotNumberForStationProxyAddressEntry(module);
            // Every virtual address field is set to 65535 and every length to 0, and
            // LogicalBaseAddress is set to 1, whatever the template held.
            addressBlock.SubslotNumber = 65535;
            addressBlock.VirtualAddress = 65535;
            addressBlock.VirtualAddressLength = 0;
            addressBlock.DSNr = NoDSMapping; //unsigned byte
            addressBlock.VirtualAddressIOPS = 65535;
            addressBlock.VirtualAddressIOPSLength = 0;
            addressBlock.VirtualAddressIOCS = 65535;
            addressBlock.VirtualAddressIOCSLength = 0;
            addressBlock.ParameterDS = 0;
            addressBlock.LogicalBaseAddress = 1;
            addressBlock.ConsistencyUnit = 0;
            // Runs after the fixed assignments so that, for the affected CPUs, it can override
            // LogicalAddress and IOIdentifier. It also reads Addresses[1] before the insert below
            // shifts the list.
            SetAddressesFor4100CPU(module.ConfigObject.CoreObject, addressBlock);

            // Inserting at index 0 puts the station proxy entry first and moves the former first
            // entry to index 1.
            Addresses.Insert(0, addressBlock);
        }

        /// <summary>
        /// When the check passes, walks the parent's address objects in APDU sort order and uses
        /// the first one that has a start address. A null object or a missing start address moves
        /// on to the next one; if none qualifies, addressBlock is left as it was.
        /// </summary>
        private void SetAddressesFor4100CPU(ICoreObject module, AddressTableEntryStruct addressBlock)
        {
            if (CheckAddressRequiredFor4100CPU(module))
            {
                int? address = 0;
                foreach (var pc in SdbUtility.GetAddressObjectsSorted(module.GetParent().GetConfigObject(), SortOrder.APDU, false))
                {
                    address = (pc != null) ? pc.GetStartAddress(-1) : (int?)null;

                    if (address.HasValue)
                    {
                        addressBlock.LogicalAddress = address.Value;
                        addressBlock.IuMProxyAddressFlag = 1;
                        // IuMProxy takes the logical address of the entry at index 1, which at
                        // this point is still the original second entry, because the insert has
                        // not happened yet.
                        addressBlock.IuMProxy = Addresses[1].LogicalAddress;
                        addressBlock.IOIdentifier = 0;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the bool that the read of the persistent expando attribute writes to its out
        /// parameter. The call's own result is not inspected.
        /// </summary>
        private bool IsDiagnosticAddressRequiredFor4100CPU(ICoreObject controllerInterface)
        {
            bool value;
            CoreAttributeAccess.GetAttribute<bool>(controllerInterface, "IsDiagnosticsAddressAtDecentralDeviceRequired",
                typeof (IPersistentExpandoData).FullName, out value);
            return value;
        }

        /// <summary>
        /// Slot 0 is the default for the station proxy entry; derived strategies can override this
        /// to place the entry elsewhere.
        /// </summary>
        protected virtual int GetSlotNumberForStationProxyAddressEntry(IConfigObject module)
        {
            return 0;
        }
        #endregion
    }
}
