/*
 * Builds PROFINET PDEV records for a port or interface as byte arrays and hands them back through
 * an IMethodData. The records are sync data, PDPortDataAdjust, PDPortDataCheck, and the
 * fiber-optic and SFP adjust and check records. Five of the six internal entry methods first scan
 * the argument keys for isRecordwithoutHeader and ask SdbUtility whether the record applies. They
 * then get the raw block bytes from a sibling builder and either return those bytes as ReturnValue
 * or wrap them in a ParameterDatasetStruct with a record number, storing the result under
 * PdPortDataBlockEntry with ReturnValue true. The builders read port and interface attributes,
 * fill helper structs and add subblocks to a TLV container before serializing it. ReturnValue is
 * false when nothing was written, and null in several no-header cases where the record does not
 * apply.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.ObjectAttributeIDs;
using Siemens.Welrator.HwConfiguration.BusinessLogic.BusinessLogicUtilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.PortCommon;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.PortProfinet;
using Siemens.Welrator.HwConfiguration.BusinessLogic.SdbHelper;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common {
    /// <summary>
    /// Holds no fields of its own; each method works only from its parameters and what it reads
    /// through them.
    /// </summary>
    internal static class CompileUtility {
        /// <summary>
        /// Create PdSyncDataStruct for the IO-Submodule.
        /// </summary>
        /// <param name="methodData"></param>
        /// <param name="interfaceSubmodule"></param>
        /// <param name="syncDomain"></param>
        /// <param name="interfaceType"></param>
        /// <returns></returns>
        internal static bool FillPdSyncDataStruct(IMethodData methodData, IConfigBase interfaceSubmodule, IConfigBase syncDomain, PnInterfaceType interfaceType) {
            // ReturnValue starts false, so the caller sees false whenever no sync data is
            // produced; the bool result always mirrors ReturnValue.
            methodData.ReturnValue = false;
            byte[] pdSyncData = Utility.GetPdSyncData(syncDomain, interfaceType, interfaceSubmodule);

            // Both null and an empty array count as no data, so nothing is stored under
            // PdSyncDataStructEntry and false is returned; an empty entry is never written.
            if (pdSyncData != null && pdSyncData.Length != 0) {
                methodData.Arguments["PdSyncDataStructEntry"] = pdSyncData;
                methodData.ReturnValue = true;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Port Data Adjust, configured IRT port properties to the PDEV.
        /// </summary>
        /// <param name="methodData"></param>
        /// <param name="portModule"></param>
        /// <param name="interfaceType"></param>
        /// <param name="isDSHeaderMotorolaFormat"></param>
        internal static void GetPDPortDataAdjust(
            IMethodData methodData, IConfigObject portModule, PnInterfaceType interfaceType, bool isDSHeaderMotorolaFormat) 
        {
            // ReturnValue defaults to false, which is what the caller sees when the block builder
            // yields null in either output mode.
            methodData.ReturnValue = false;
            bool isRecordwithoutHeader = false;
            // Only the presence of the key isRecordwithoutHeader matters; its value is never read,
            // so an argument set to false still selects the no-header output.
            for (int i = 0; i < methodData.Arguments.Count; i++) {
                if (methodData.Arguments.AllKeys[i].ToString() == "isRecordwithoutHeader") {
                    isRecordwithoutHeader = true;
                }
            }

            // If there are no IRT settings available, nothing has to be generated on the port level.
            if (!SdbUtility.IsPDPortDataAdjustToGenerate(portModule)) {
                // Without IRT settings the no-header caller gets null rather than false, while the
                // header caller keeps false.
                if (isRecordwithoutHeader) {
                    methodData.ReturnValue = null;
                }
                return;
            }

            // A null block, which the builder returns when the port has no container, leaves
            // ReturnValue at false for both output modes.
            byte[] returnValue = GetTLVSubBlockForPortDataAdjust(portModule, interfaceType, isDSHeaderMotorolaFormat);
            if (returnValue == null) {
                return;
            }
            // No-header mode returns the raw TLV subblock bytes as ReturnValue and writes nothing
            // under PdPortDataBlockEntry.
            if (isRecordwithoutHeader) {
                methodData.ReturnValue = returnValue;
                return;
            }

            // Header mode wraps the subblock in a parameter dataset whose header format is chosen
            // by isDSHeaderMotorolaFormat; 32815 is the decimal form of the record number 0x802F.
            ParameterDatasetStruct pdArray = new ParameterDatasetStruct(isDSHeaderMotorolaFormat);
            pdArray.ParaDSNumber = 32815; //0x802F

            pdArray.AddParaBlock(returnValue);
            // The finished record travels back through the arguments, while ReturnValue only
            // signals success.
            methodData.Arguments["PdPortDataBlockEntry"] = pdArray.ToByteArray;
            methodData.ReturnValue = true;
        }

        /// <summary>
        /// Create the complete byte array of the PD-PortDataAdjust TLV sub block, based on the input port.
        /// </summary>
        /// <param name="portModule"></param>
        /// <param name="interfaceType"></param>
        /// <param name="isDSHeaderMotorolaFormat"></param>
        /// <returns></returns>
        internal static byte[] GetTLVSubBlockForPortDataAdjust(IConfigObject portModule, PnInterfaceType interfaceType, bool isDSHeaderMotorolaFormat) {

            bool TLVFormatGeneration = true;

            // The container is needed further down to read the supported sync protocols, so
            // without it the whole block is abandoned with null.
            IConfigBase container = NavigationUtilities.GetContainer(portModule);
            if (container == null) {
                return null;
            }

            // The slot number is resolved by SdbUtility from the port, the interface type and the
            // header format.
            int slotnumber = SdbUtility.GetSlotNumberOfPort(portModule.ConfigObject, interfaceType, isDSHeaderMotorolaFormat);
            AttributeAccessCode accessCode = new AttributeAccessCode();

            // These flags are read once up front and decide which optional subblocks follow; each
            // later if tests one or two of them.
            bool deactivated = portModule.AttributeAccess.GetAnyAttribute<bool>(ObjectAttributes.PnPortDeactivated, accessCode.GetNew());
            bool adjustMauTypeSubBlockToGenerate = SdbUtility.IsAdjustMauTypeSubBlockToGenerate(portModule.ConfigObject);
            // The && short-circuits, so SdbUtility.IsAdjustDomainBoundaryToGenerate is only
            // consulted when the sync domain boundary attribute is non-zero.
            bool isAdjustDomainBoundaryToGenerate = portModule.AttributeAccess.GetAnyAttribute<UInt32>(ObjectAttributes.PnIrtPortSyncDomainBoundary) > 0 && SdbUtility.IsAdjustDomainBoundaryToGenerate(portModule);

            // A DCP or PTP boundary counts as configured whenever its attribute differs from
            // NOLIMITATION; any other value enables the matching subblock further down.
            bool isDCPBoundaryDisabled = portModule.AttributeAccess.GetAnyAttribute<UInt32>(ObjectAttributes.PnDCPBoundary) != (UInt32)PNDCPBoundaryType.NOLIMITATION;
            bool isPtpDomainDefined    = portModule.AttributeAccess.GetAnyAttribute<UInt32>(ObjectAttributes.PnPTPBoundary) != (UInt32)PNPeertoPeerBoundaryType.NOLIMITATION;
            // Subblocks are handed to this container in a fixed order: domain boundary, MAU type,
            // deactivation, peer-to-peer boundary, DCP boundary, preamble length. Reordering the
            // if blocks changes the order of the AddSubblock calls.
            TLVParamSubBlockStruct TLVParamSubBlock = new TLVParamSubBlockStruct();

            TLVParamSubBlock.ParaBlockType = 0x0202; //base type
            // Slot and subslot are both cast to UInt16 for the TLV header.
            TLVParamSubBlock.TLVParamSlotNumber = (UInt16)slotnumber;
            TLVParamSubBlock.TLVParamSubSlotNumber = (UInt16)portModule.AttributeAccess.GetAnyAttribute<int>(ObjectAttributes.PnSubslotNumber);

            if (isAdjustDomainBoundaryToGenerate) {
                AdjustDomainBoundarySubBlockStruct pDPortDomainBoundaryAdjust = new AdjustDomainBoundarySubBlockStruct();
                // Ingress and egress are both set to 1 and the adjustment is marked LOCAL, as for
                // every subblock here that sets AdjustProperties.
                pDPortDomainBoundaryAdjust.DomainBoundaryIngress = 1;
                pDPortDomainBoundaryAdjust.DomainBoundaryEgress = 1;
                pDPortDomainBoundaryAdjust.AdjustProperties = (int)PNAdjustPropertiesAdjustType.LOCAL;
                TLVParamSubBlock.AddSubblock(pDPortDomainBoundaryAdjust.ToByteArray);
            }
            if (adjustMauTypeSubBlockToGenerate) {
                AdjustMAUTypeSubBlockStruct pDPortMauTypeAdjust = new AdjustMAUTypeSubBlockStruct();
                // The configured PnEthernetMediumDuplex value is passed through unchanged as the
                // MAU type under block type 0x020E.
                pDPortMauTypeAdjust.ParaBlockType = 0x020E; //base type
                pDPortMauTypeAdjust.MAUType = (int)portModule.AttributeAccess.GetAnyAttribute<UInt32>(ObjectAttributes.PnEthernetMediumDuplex);
                pDPortMauTypeAdjust.AdjustProperties = (int)PNAdjustPropertiesAdjustType.LOCAL;
                TLVParamSubBlock.AddSubblock(pDPortMauTypeAdjust.ToByteArray);
            }

            // A deactivated port gets a separate block of type 0x021B, built from the same
            // MAU-type struct and carrying DUPLEX_OFF; it can appear next to the 0x020E block when
            // both conditions hold.
            if (deactivated) {
                AdjustMAUTypeSubBlockStruct pDPortMauTypeAdjust = new AdjustMAUTypeSubBlockStruct();
                pDPortMauTypeAdjust.ParaBlockType = 0x021B; //base type
                pDPortMauTypeAdjust.MAUType = (int)MAUTypeDuplexBehavior.DUPLEX_OFF;
                pDPortMauTypeAdjust.AdjustProperties = (int)PNAdjustPropertiesAdjustType.LOCAL;
                TLVParamSubBlock.AddSubblock(pDPortMauTypeAdjust.ToByteArray);
            }

            //add peer to peer boundary sub block
            if (!deactivated && isPtpDomainDefined) {
                AdjustPeerToPeerBoundarySubBlockStruct pdPortPeerToPeerBoundaryAdjust = new AdjustPeerToPeerBoundarySubBlockStruct();
                // The boundary starts as EGRESS. INGRESS is added when the port's interface
                // supports delay measurement or the container lists IEEE1588_2019, so the value is
                // either EGRESS or the sum EGRESS plus INGRESS.
                UInt32 peertoBoundary = (UInt32)PNPeertoPeerBoundaryType.EGRESS;
                bool delayMeasurementSupported = NavigationUtilities.GetInterfaceOfPort(portModule)
                    .AttributeAccess.GetAnyAttribute<bool>(ObjectAttributes.PnDelayMeasurementSupported);

                // The supported sync protocols come from the container resolved at the start, not
                // from the port or its interface.
                List<PnIrtSupportedSyncProtocols> supportedProtocols = Utility.GetCompositeValue<PnIrtSupportedSyncProtocols>(container, ObjectAttributes.PnIrtSupportedSyncProtocols);
                if (delayMeasurementSupported || supportedProtocols.Contains(PnIrtSupportedSyncProtocols.IEEE1588_2019)) {
                    peertoBoundary = peertoBoundary + (UInt32)PNPeertoPeerBoundaryType.INGRESS;
                }
                pdPortPeerToPeerBoundaryAdjust.PeerToPeerBoundary = peertoBoundary;

                TLVParamSubBlock.AddSubblock(pdPortPeerToPeerBoundaryAdjust.ToByteArray);
            }
            //add DCpboundary sub block
            if (!deactivated && isDCPBoundaryDisabled) {
                // Any DCP setting other than NOLIMITATION is written as BOTH, so the exact
                // configured boundary value is not carried into the block.
                AdjustDCPBoundarySubBlockStruct pdPortDCPBoundaryAdjust = new AdjustDCPBoundarySubBlockStruct();
                pdPortDCPBoundaryAdjust.DCPBoundary = (uint)PNDCPBoundaryType.BOTH;
                pdPortDCPBoundaryAdjust.AdjustProperties = (int)PNAdjustPropertiesAdjustType.LOCAL;
                TLVParamSubBlock.AddSubblock(pdPortDCPBoundaryAdjust.ToByteArray);
            }

            // The preamble subblock needs the PnIrtGenerateAdjustPreambleLengthV14 flag and an
            // active port.
            bool pnIrtGenerateAdjustPreambleLength =
                portModule.AttributeAccess.GetAnyAttribute<bool>(ObjectAttributes.PnIrtGenerateAdjustPreambleLengthV14, accessCode.GetNew());

            if (TLVFormatGeneration
                && pnIrtGenerateAdjustPreambleLength
                && !deactivated
                ) {
                AdjustPreambleLengthSubBlockStruct adjustPreambleLengthSubBlockStruct = new AdjustPreambleLengthSubBlockStruct();
                bool pnIrtUsingShortPreamble =
                    portModule.AttributeAccess.GetAnyAttribute<bool>(ObjectAttributes.PnIrtUsingShortPreamble, accessCode.GetNew());
                // A short preamble maps to Length_1, otherwise Length_7; PnIrtUsingShortPreamble
                // is read only when this subblock is actually generated.
                adjustPreambleLengthSubBlockStruct.PreambleLength = pnIrtUsingShortPreamble ? (int)PnIrtTransmitPreambleLength.Length_1 : (int)PnIrtTransmitPreambleLength.Length_7;

                TLVParamSubBlock.AddSubblock(adjustPreambleLengthSubBlockStruct.ToByteArray);
            }

            // Serializes the header and all subblocks added above into one array.
            return TLVParamSubBlock.ToByteArray;
        }

        /// <summary>
        /// Create the pdport data check for the preferred netwrork port
        /// </summary>
        /// <param name="methodData"></param>
        /// <param name="portModule"></param>
        /// <param name="interfaceType"></param>
        /// <param name="isDSHeaderMotorolaFormat"></param>
        /// <returns></returns>
        internal static void GetPDPortDataCheck(
            IMethodData methodData, IConfigObject portModule, IConfigObject interfaceSubmodule, PnInterfaceType interfaceType, bool isDSHeaderMotorolaFormat)
        {
            bool isRecordwithoutHeader = false;
            methodData.ReturnValue = false;

            // As in the adjust path, the key's presence alone selects no-header mode.
            for (int i = 0; i < methodData.Arguments.Count; i++)
            {
                if (methodData.Arguments.AllKeys[i] == "isRecordwithoutHeader")
                {
                    isRecordwithoutHeader = true;
                }
            }

            // The null interface and PDEV-check exits leave ReturnValue false even in no-header
            // mode; only a negative IsPDPortDataCheckToGenerate yields null below.
            if (interfaceSubmodule == null)
                return;

            //Skip the pdevcheck block if the communication paths are not available or the takeover from projectengied failed.
            //takeover error codes, passivated port, missing port device
            if (!SdbUtility.PDEVCheckForPDPortData(interfaceSubmodule.ConfigObject)) {
                return;
            }

            // pdPortData is created here and passed both to IsPDPortDataCheckToGenerate and to the
            // block builder, so both work on the same object.
            SdbUtility.PDPortData pdPortData = new SdbUtility.PDPortData();
            if (!SdbUtility.IsPDPortDataCheckToGenerate(portModule, interfaceType, pdPortData))
            {
                if (isRecordwithoutHeader)
                {
                    methodData.ReturnValue = null;
                }
                return;
            }
            // A null block leaves ReturnValue false in both modes.
            byte[] returnValue = GetTLVSubBlockForPortDataCheck(portModule, interfaceType, isDSHeaderMotorolaFormat, pdPortData);
            if (returnValue == null)
            {
                return;
            }
            if (isRecordwithoutHeader)
            {
                methodData.ReturnValue = returnValue;
                return;
            }
            else
            {

                // Header mode uses record number 32811, the decimal form of 0x802B, and stores the
                // dataset under PdPortDataBlockEntry like the adjust path.
                ParameterDatasetStruct pdArray = new ParameterDatasetStruct(isDSHeaderMotorolaFormat);
                pdArray.ParaDSNumber = 32811; //0x802B
                pdArray.AddParaBlock(returnValue);
                methodData.Arguments["PdPortDataBlockEntry"] = pdArray.ToByteArray;
                methodData.ReturnValue = true;
            }

        }

        /// <summary>
        /// Create the complete byte array of the PDPortDataCheck TLVsubblock, based on the input port.
        /// Slotnumber, subslotnumber, peerport, linedelay, mautype, linkstate
        /// </summary>
        /// <param name="portModule"></param>
        /// <param name="interfaceType"></param>
        /// <param name="isDSHeaderMotorolaFormat"></param>
        /// <param name="pdPortData"></param>
        /// <returns></returns>
        internal static byte[] GetTLVSubBlockForPortDataCheck(
            IConfigObject portModule, PnInterfaceType interfaceType, bool isDSHeaderMotorolaFormat, SdbUtility.PDPortData pdPortData)
        {
            //First get the slotnumber and subslot number
            int slotnumber = SdbUtility.GetSlotNumberOfPort(portModule.ConfigObject, interfaceType, isDSHeaderMotorolaFormat);

            //Port Properties Sub Block
            TLVParamSubBlockStruct TLVParamSubBlock = new TLVParamSubBlockStruct();
            // Block type 0x0200 marks the check container; slot and subslot are derived the same
            // way as in the adjust block.
            TLVParamSubBlock.ParaBlockType = 0x0200; //base type
            TLVParamSubBlock.TLVParamSlotNumber = (UInt16)slotnumber;
            TLVParamSubBlock.TLVParamSubSlotNumber = (UInt16)portModule.AttributeAccess.GetAnyAttribute<int>(ObjectAttributes.PnSubslotNumber);

            //Get the list of partner ports
            List<IConfigBase> actualPartnerPorts = Utility.GetPartnerPorts(portModule);

            //Construct pd port data check for each subblocks
            //Sub Block CheckPeers
            TLVParamSubBlock.AddSubblock(SdbUtility.CreateCheckPeersBlock(portModule, pdPortData, actualPartnerPorts));
            //Sub Block PortDataCheck -> LinDelay
            TLVParamSubBlock.AddSubblock(SdbUtility.CreateLineDelayBlock(ref pdPortData, ref portModule, ref actualPartnerPorts));
            //Sub Block PortDataCheck -> MAUType
            TLVParamSubBlock.AddSubblock(SdbUtility.CreateMAUTypeBlock(ref pdPortData));
            //Sub Block PortDataCheck -> Linkstate
            TLVParamSubBlock.AddSubblock(SdbUtility.CreateLinkStateBlock(ref pdPortData));
            //sub block port data check -> AutonegMAUTypeCheckSync
            TLVParamSubBlock.AddSubblock(SdbUtility.CreateSyncDifferenceBlock(ref pdPortData));
            //sub block port data check -> AutonegMAUTypeDifference
            TLVParamSubBlock.AddSubblock(SdbUtility.CreateMAUTypeDifferenceBlock(ref pdPortData));
            
            return TLVParamSubBlock.ToByteArray;
        }


        /// <summary>
        /// Port Data Adjust, configured FO port properties to the PDEV.
        /// </summary>
        /// <param name="methodData"></param>
        /// <param name="portModule"></param>
        /// <param name="interfaceSubmodule"></param>
        internal static void GetPDPortFODataAdjust(IMethodData methodData, IConfigObject portModule, IConfigObject interfaceSubmodule)
        {
            methodData.ReturnValue = false;
            bool isRecordwithoutHeader = false;
            // The skip check on the port's interface runs before the argument scan, so a skipped
            // block leaves ReturnValue false even when isRecordwithoutHeader is present.
            if (SdbUtility.SkipPDEVBlock(NavigationUtilities.GetInterfaceOfPort(portModule), "SkipPDPortFODataAdjust")) {
                return;
            }

            // Here the key sets ReturnValue to null at once, so every later exit without a record
            // reports null rather than false in no-header mode.
            for (int i = 0; i < methodData.Arguments.Count; i++)
            {
                if (methodData.Arguments.AllKeys[i] == "isRecordwithoutHeader")
                {
                    isRecordwithoutHeader = true;
                    methodData.ReturnValue = null;
                }
            }
            // An inactive FO port produces no record, leaving ReturnValue false, or null in
            // no-header mode.
            if (SdbUtility.IsFOPortActivated(portModule))
            {
                // A null interface submodule also ends without a record, but only after the
                // activation check.
                if (interfaceSubmodule == null)
                    return;
                //Get the complete PdFODataAdjustSubBlockStruct
                byte[] returnValue = GetPdPortFoDataAdjust(portModule);
                if (isRecordwithoutHeader)
                {
                    methodData.ReturnValue = returnValue;
                    return;
                }
                else
                {
                    // The header format follows the interface type. The device test runs after the
                    // controller test and wins if both hold, while the link branch and the
                    // fallback both give false.
                    ParameterDatasetStruct pdArray = null;
                    if (Utility.IsProfinetControllerInterfaceSubmodule(interfaceSubmodule.ConfigObject))
                    {
                        //Controller side
                        pdArray = new ParameterDatasetStruct(false);
                    }
                    if (Utility.IsProfinetDeviceInterfaceSubmodule(interfaceSubmodule.ConfigObject))
                    {
                        //Device side
                        pdArray = new ParameterDatasetStruct(true);
                    }
                    if (pdArray == null && Subtype.IsLink(interfaceSubmodule))
                    {
                        pdArray = new ParameterDatasetStruct(false);
                    }
                    if (pdArray == null)
                    {
                        //Controller side
                        pdArray = new ParameterDatasetStruct(false);
                    }

                    // The record number and an identifier of 0 are both set explicitly here,
                    // whereas the copper adjust and check paths set only the number.
                    pdArray.ParaDSNumber = 0x8062;
                    pdArray.ParaDSIdentifier = 0;
                    pdArray.AddParaBlock(returnValue);
                    methodData.Arguments["PdPortDataBlockEntry"] = pdArray.ToByteArray;
                    methodData.ReturnValue = true;
                }
            }
        }

        /// <summary>
        /// Return the byte array value of the PdPortFODataAdjust
        /// </summary>
        /// <param name="portModule"></param>
        /// <returns></returns>
        internal static byte[] GetPdPortFoDataAdjust(IConfigBase portModule)
        {
            PDPortFODataAdjustStruct PDPortFODataAdjust = new PDPortFODataAdjustStruct();

            // Type 4 and cable type 1 are the fallbacks kept when the PnFiberOptic attribute
            // cannot be read, as reported by accessCode.
            PDPortFODataAdjust.FiberOpticType = 4;
            PDPortFODataAdjust.FiberOpticCableType = 1;

            AttributeAccessCode accessCode = new AttributeAccessCode();
            // The attribute packs both values into one 64-bit number: the upper 32 bits become
            // FiberOpticType and the lower 32 bits FiberOpticCableType. For example,
            // 0x0000000500000002 yields type 5 and cable type 2.
            ulong fiberOpticInformation = portModule.AttributeAccess.GetAnyAttribute<UInt64>(ObjectAttributes.PnFiberOptic, accessCode, 0);
            if (accessCode.IsOkay)
            {
                PDPortFODataAdjust.FiberOpticType = (uint)((fiberOpticInformation & 0xFFFFFFFF00000000) >> 32);
                PDPortFODataAdjust.FiberOpticCableType = (uint)(fiberOpticInformation & 0x00000000FFFFFFFF);
            }
            return PDPortFODataAdjust.ToByteArray;
        }

        /// <summary>
        /// Port Data Check, configured FO port properties to the PDEV.
        /// </summary>
        /// <param name="methodData"></param>
        /// <param name="portModule"></param>
        internal static void GetPDPortFODataCheck(IMethodData methodData, IConfigObject portModule)
        {
            methodData.ReturnValue = false;
            bool isRecordwithoutHeader = false;
            // As in the FO adjust path, the key sets ReturnValue to null at once for all later
            // exits without a record.
            for (int i = 0; i < methodData.Arguments.Count; i++)
            {
                if (methodData.Arguments.AllKeys[i] == "isRecordwithoutHeader")
                {
                    isRecordwithoutHeader = true;
                    methodData.ReturnValue = null;
                }
            }

            // Both FO activation and the FO check condition must hold; otherwise ReturnValue stays
            // false, or null in no-header mode.
            if (SdbUtility.IsFOPortActivated(portModule) && SdbUtility.IsPDPortFODataCheckToGenerate(portModule))
            {
                IConfigBase interfaceSubmodule = null;
                // Unlike the FO adjust path, the interface is found from the port here rather than
                // passed in.
                interfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(portModule);

                if (interfaceSubmodule == null)
                    return;

                //Get the complete PDPortFODataCheckStruct
                byte[] returnValue = GetPdPortFoDataCheck();
                if (isRecordwithoutHeader)
                {
                    methodData.ReturnValue = returnValue;
                    return;
                }
                else
                {
                    // Same header-format choice as the FO adjust path: a device interface gives
                    // true, and controller, link and unrecognized interfaces give false.
                    ParameterDatasetStruct pdArray = null;
                    if (Utility.IsProfinetControllerInterfaceSubmodule(interfaceSubmodule))
                    {
                        //Controller side
                        pdArray = new ParameterDatasetStruct(false);
                    }
                    if (Utility.IsProfinetDeviceInterfaceSubmodule(interfaceSubmodule))
                    {
                        //Device side
                        pdArray = new ParameterDatasetStruct(true);
                    }
                    if (pdArray == null && Subtype.IsLink(interfaceSubmodule))
                    {
                        pdArray = new ParameterDatasetStruct(false);
                    }
                    if (pdArray == null)
                    {
                        //Controller side
                        pdArray = new ParameterDatasetStruct(false);
                    }

                    // Record number 0x8061 separates this check record from the FO adjust record
                    // 0x8062.
                    pdArray.ParaDSNumber = 0x8061;
                    pdArray.ParaDSIdentifier = 0;
                    pdArray.AddParaBlock(returnValue);
                    methodData.Arguments["PdPortDataBlockEntry"] = pdArray.ToByteArray;
                    methodData.ReturnValue = true;
                }
            }
        }

        /// <summary>
        /// Return the byte array value of the PdPortFODataCheck
        /// </summary>
        /// <returns></returns>
        internal static byte[] GetPdPortFoDataCheck()
        {
            // All three power budget fields are fixed constants, so every call returns identical
            // bytes.
            PDPortFODataCheckStruct PDPortFODataCheck = new PDPortFODataCheckStruct();

            PDPortFODataCheck.MaintenanceRequiredPowerBudget = 0x80000014;
            PDPortFODataCheck.MaintenanceDemandedPowerBudget = 0x80000000;
            PDPortFODataCheck.ErrorPowerBudget = 0;

            return PDPortFODataCheck.ToByteArray;
        }

        /// <summary>
        /// Port Data Check, Configured SFP Port Properties to the PDEV.
        /// </summary>
        /// <param name="methodData"></param>
        /// <param name="portModule"></param>
        internal static void GetPDPortSFPDataCheck(IMethodData methodData, IConfigObject portModule)
        {
            methodData.ReturnValue = false;
            bool isRecordwithoutHeader = false;
            // The key sets ReturnValue to null at once, so a port without an SFP check record
            // reports null in no-header mode and false otherwise.
            for (int i = 0; i < methodData.Arguments.Count; i++) {
                if (methodData.Arguments.AllKeys[i] == "isRecordwithoutHeader") {
                    isRecordwithoutHeader = true;
                    methodData.ReturnValue = null;
                }
            }

            // Only IsPDPortSFPDataCheckToGenerate gates this record.
            if (SdbUtility.IsPDPortSFPDataCheckToGenerate(portModule)) {
                IConfigBase interfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(portModule);

                //Get the complete PDPortSFPDataCheckStruct
                byte[] returnValue = GetPDPortSFPDataCheck(portModule.ConfigObject);
                if (isRecordwithoutHeader) {
                    methodData.ReturnValue = returnValue;
                    return;
                }
 
                // Same header-format choice as the FO paths: a device interface gives true,
                // everything else false.
                ParameterDatasetStruct pdArray = null;
                if (Utility.IsProfinetControllerInterfaceSubmodule(interfaceSubmodule)){
                    //Controller side
                    pdArray = new ParameterDatasetStruct(false);
                }
                if (Utility.IsProfinetDeviceInterfaceSubmodule(interfaceSubmodule)) {
                    //Device side
                    pdArray = new ParameterDatasetStruct(true);
                }
                if (pdArray == null && Subtype.IsLink(interfaceSubmodule)) {
                    pdArray = new ParameterDatasetStruct(false);
                }   
                if (pdArray == null) {
                    //Controller side
                    pdArray = new ParameterDatasetStruct(false);
                }

                // Record 0x8063 with identifier 0 follows the same form as the FO records 0x8061
                // and 0x8062.
                pdArray.ParaDSNumber = 0x8063;
                pdArray.ParaDSIdentifier = 0;
                pdArray.AddParaBlock(returnValue);
                methodData.Arguments["PdPortDataBlockEntry"] = pdArray.ToByteArray;
                methodData.ReturnValue = true;
            }
        }

        /// <summary>
        /// Return the byte array value of the PDPortSFPDataCheck
        /// </summary>
        /// <returns></returns>
        internal static byte[] GetPDPortSFPDataCheck(IConfigBase port)
        {
            // Created up front as the fallback: if the port's interface is neither device nor
            // controller and the port is no HSync port, this struct is serialized without any
            // admin status being set here.
            PDPortSFPDataCheckStruct PDPortSFPDataCheck = new PDPortSFPDataCheckStruct();

            IConfigBase interfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(port);
            //at the device side
            if (Utility.IsProfinetDeviceInterfaceSubmodule(interfaceSubmodule)) {
                return GetPDPortSFPDataCheckOfDevice(port, interfaceSubmodule);
            } 
            //at the controller side
            if (Utility.IsProfinetControllerInterfaceSubmodule(interfaceSubmodule)) {
                return GetPDPortSFPDataCheckOfController(port);
            }
            //at the hsync controller side
            if (PortUtility.IsHsyncPort(port)) {
                return GetPDPortSFPDataCheckOfHsyncController(port);
            }
            return PDPortSFPDataCheck.ToByteArray;
        }

        /// <summary>
        /// Generate the SFP Data Check Block at the Device Side
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        private static byte[] GetPDPortSFPDataCheckOfDevice(IConfigBase port, IConfigBase interfaceSubmodule) {
            PDPortSFPDataCheckStruct PDPortSFPDataCheck = new PDPortSFPDataCheckStruct();
            //only check the activated monitoring channels
            bool SFPTxFaultMonSupported = PortUtility.IsPnPortSFPTxFaultMonSupported(port) && PortUtility.IsPnPortSFPTxFaultMonActive(port)
                                          && Utility.IsPnInterfaceSFPTxFaultMonSupported(interfaceSubmodule);
            bool SFPRxLossMonSupported = PortUtility.IsPnPortSFPRxLossMonSupported(port) && PortUtility.IsPnPortSFPRxLossMonActive(port)
                                          && Utility.IsPnInterfaceSFPRxLossMonSupported(interfaceSubmodule);
            bool SFPThresholdMonSupported = PortUtility.IsPnPortSFPThresholdMonSupported(port) && PortUtility.IsPnPortSFPThresholdMonActive(port)
                                            && Utility.IsPnInterfaceSFPThresholdMonSupported(interfaceSubmodule);

            // Tx fault and Rx loss feed the error status, and threshold monitoring feeds the
            // maintenance demanded status.
            SetErrorAdminStatus(PDPortSFPDataCheck, SFPTxFaultMonSupported, SFPRxLossMonSupported);
            SetMaintenanceDemandedAdminStatus(PDPortSFPDataCheck, SFPThresholdMonSupported);

            return PDPortSFPDataCheck.ToByteArray;
        }

        /// <summary>
        /// Generate the SFP Data Check Block at the Controller Side
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        private static byte[] GetPDPortSFPDataCheckOfController(IConfigBase port) {
            PDPortSFPDataCheckStruct PDPortSFPDataCheck = new PDPortSFPDataCheckStruct();

            // The controller side requires port support and port activation, but does not consult
            // the interface.
            bool SFPTxFaultMonSupported = PortUtility.IsPnPortSFPTxFaultMonSupported(port) && PortUtility.IsPnPortSFPTxFaultMonActive(port);
            bool SFPRxLossMonSupported = PortUtility.IsPnPortSFPRxLossMonSupported(port) && PortUtility.IsPnPortSFPRxLossMonActive(port);
            bool SFPThresholdMonSupported = PortUtility.IsPnPortSFPThresholdMonSupported(port) && PortUtility.IsPnPortSFPThresholdMonActive(port);

            SetErrorAdminStatus(PDPortSFPDataCheck, SFPTxFaultMonSupported, SFPRxLossMonSupported);
            SetMaintenanceDemandedAdminStatus(PDPortSFPDataCheck, SFPThresholdMonSupported);

            return PDPortSFPDataCheck.ToByteArray;
        }

        /// <summary>
        /// Generate the SFP Data Check Block at the HSync controller Side
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        private static byte[] GetPDPortSFPDataCheckOfHsyncController(IConfigBase port) {
            PDPortSFPDataCheckStruct PDPortSFPDataCheck = new PDPortSFPDataCheckStruct();

            // The HSync side tests only port support; the port's activation settings are ignored.
            bool SFPTxFaultMonSupported = PortUtility.IsPnPortSFPTxFaultMonSupported(port);
            bool SFPRxLossMonSupported = PortUtility.IsPnPortSFPRxLossMonSupported(port);
            bool SFPThresholdMonSupported = PortUtility.IsPnPortSFPThresholdMonSupported(port);

            SetErrorAdminStatus(PDPortSFPDataCheck, SFPTxFaultMonSupported, SFPRxLossMonSupported);
            SetMaintenanceDemandedAdminStatus(PDPortSFPDataCheck, SFPThresholdMonSupported);

            return PDPortSFPDataCheck.ToByteArray;
        }

        /// <summary>
        /// Set the Error AdminStatus in SFPDataCheckStruct
        /// </summary>
        /// <param name="PDPortSFPDataCheck"></param>
        /// <param name="SFPTxFaultMonSupported"></param>
        /// <param name="SFPRxLossMonSupported"></param>
        private static void SetErrorAdminStatus(PDPortSFPDataCheckStruct PDPortSFPDataCheck, bool SFPTxFaultMonSupported, bool SFPRxLossMonSupported) {
            // Tx fault sets bit 0 (value 1) and Rx loss sets bit 1 (value 2), so with both the
            // status ends as 3; the |= keeps any bits already in the field.
            if (SFPTxFaultMonSupported) {
                PDPortSFPDataCheck.ErrorAdminStatus |= 1;
            }
            if (SFPRxLossMonSupported) {
                PDPortSFPDataCheck.ErrorAdminStatus |= 2;
            }
        }

        /// <summary>
        /// Set the MaintenanceDemanded AdminStatus in SFPDataCheckStruct
        /// </summary>
        /// <param name="PDPortSFPDataCheck"></param>
        /// <param name="SFPThresholdMonSupported"></param>
        private static void SetMaintenanceDemandedAdminStatus(PDPortSFPDataCheckStruct PDPortSFPDataCheck, bool SFPThresholdMonSupported) {
            // An active threshold monitor sets the status to 15, the four low bits; otherwise the
            // field is left as the struct was created.
            if (SFPThresholdMonSupported) {
                PDPortSFPDataCheck.MaintenanceDemandedAdminStatus = 15;
            }
        }
    }
}
