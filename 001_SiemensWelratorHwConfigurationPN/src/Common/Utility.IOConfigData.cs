/*
 * Builds the byte blocks that describe an IO device's configuration: IOCR entries, the frame
 * resource table, IO config data, local send clock adaption entries, AR records, the alarm CR
 * record, submodule properties and the parameter data record sets of each module. Most builders
 * create a struct, add sub-blocks taken from an IPnDeviceSdbStrategy or from attribute lookups,
 * set a count, pad with zero bytes to an alignment, and return the struct's byte array. Several of
 * them return null when nothing was added, and callers skip those blocks. Submodule properties
 * nest from API to slot to subslot. GetDataRecordsConf starts from parameter datasets parsed out
 * of a cached slot block and then appends numbered datasets chosen by whether the module is an
 * interface submodule or a port. IOCR entry values can be overridden by a device method call after
 * the defaults are filled in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.CommonServices.LogObjectChain;
using Siemens.Automation.Features;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using PnInterfaceType = Siemens.Welrator.HwConfiguration.Basics.Utilities.PnInterfaceType;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions._Helper;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IO;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.ASOM_SDB;
using Siemens.Welrator.HwConfiguration.PNFunctions.TimeSyncOverPTCP.ASOM_SDB;
using Siemens.Welrator.HwConfiguration.PNFunctions.IR.ASOM_SDB;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// This class contains some helper methods related to the IOBox
    /// </summary>
    public static partial class Utility
    {
        /// <summary>
        /// Returns the true if the APDU status of the device needs to be represented in the 
        /// input data, otherwise false.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <returns>
        /// true if IOXS is required; otherwise, false.
        /// </returns>
        internal static bool GetIOXSRequired(IConfigBase deviceInterfaceSubmodule)
        {
            // One access code object serves both lookups, and the controller lookup passes
            // accessCode.GetNew() rather than the code the device lookup already used.
            AttributeAccessCode accessCode = new AttributeAccessCode();

            // on the device itself
            if (deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIoIOXSRequired", accessCode, true))
            {
                // The third argument true is the fallback, so a device that lacks the attribute
                // also counts as requiring IOXS. The controller is consulted only when the device
                // attribute is explicitly false.
                return true;
            }
            
            // on the controller
            IConfigBase controller = NavigationUtilities.GetControllerOfDevice(deviceInterfaceSubmodule);
            if (controller == null)
            {
                // When no controller can be found for the device, IOXS is treated as required.
                return true;
            }
            // The controller attribute decides the result, and it also falls back to true when the
            // attribute is absent.
            return controller.AttributeAccess.GetAnyAttribute<bool>("PnIoIOXSRequired", accessCode.GetNew(), true);
        }
       
        /// <summary>
        /// Returns IOXS length if IOXS is required, or returns 0 if IOXS is not necessary.
        /// </summary>
        /// <param name="interfaceSubmodule">The device interface submodule.</param>
        /// <param name="ioType">The type of IO Data (Input or Output).</param>
        /// <param name="defaultLength">The default IOXS length.</param>
        /// <remarks>If type is input, it is necessary to check if the IOXS is relevant. If type is output 
        /// the IOXS is always necessary.
        /// </remarks>
        /// <returns>The length of IOXS.</returns>
        internal static int GetIOXSLength(IConfigObject interfaceSubmodule, IoType ioType, int defaultLength)
        {
            // Output is always returned.
            if ((ioType & IoType.Output) == IoType.Output || (ioType & IoType.Both) == IoType.Both)
            {
                // Any ioType that has the Output or Both flags set returns the default length
                // without any attribute lookup.
                return defaultLength;
            }

            // For input-only data, the device-then-controller chain of GetIOXSRequired decides.
            // For example, with defaultLength 1, the result is 0 only when the device attribute is
            // false and the controller exists with its attribute false.
            if (GetIOXSRequired(interfaceSubmodule))
            {
                return defaultLength;
            }
            return 0;
        }

        /// <summary>
        /// Create an IOCREntry object in the format of [MS-PNHP]2.1.25.2.4 IOCR_ENTRY.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <param name="frameData">The frame data.</param>
        /// <param name="frameBlocks">The cached frame blocks.</param>
        /// <returns>A class with all IOCR entry information.</returns>
        private static IOCREntryStruct CreatesdbARIOCREntryStruct(IConfigBase deviceInterfaceSubmodule, IPnFrameData frameData, ref List<ICytatoOutputFrame> frameBlocks)
        {
            // The struct is filled field by field from the frame data, and ModifyIOCRDataBlock can
            // overwrite several of these fields at the end.
            IOCREntryStruct resultEntrySdbARIOCREntryStruct = new IOCREntryStruct();

            // FrameDirection 0 maps to IOCRType 1 and direction 1 maps to 2. Any other direction
            // leaves IOCRType at the struct's default.
            if (frameData.FrameDirection == 0)
            {
                resultEntrySdbARIOCREntryStruct.IOCRType = 1;
            }
            else if (frameData.FrameDirection == 1)
            {
                resultEntrySdbARIOCREntryStruct.IOCRType = 2;
            }

            // The RT class is the frame class value cast to int, without any mapping. A mapping of
            // value 6 happens only in ModifyIOCRDataBlock.
            resultEntrySdbARIOCREntryStruct.RTClass = (int)(frameData.FrameClass);
            int dataLength = (int)frameData.DataLength;
            // When SecurityClass23Helper reports a selection, 24 is taken off the frame's
            // DataLength, and the RT3 minimum of 40 is reduced by the same 24.
            int securityClass23DataLengthInc = 24;
            if (SecurityClass23Helper.IsSecurityClass23Selected(deviceInterfaceSubmodule))
            {
                // For example, DataLength 60 becomes 36. For an RT3 frame, DataLength 30 becomes
                // 6, which is below 16 and is raised to 16 on the next check.
                dataLength = ((int)frameData.DataLength - securityClass23DataLengthInc);
                if (frameData.FrameClass == (long)FrameClass.ClassRT3 &&
                    (dataLength < (40 - securityClass23DataLengthInc)))
                {
                    dataLength = (40 - securityClass23DataLengthInc);
                }
            }
            else if (frameData.FrameClass == (long)FrameClass.ClassRT3 && dataLength < 40)
            {
                // Without the security class selection, RT3 frames get a minimum data length of
                // 40, so DataLength 20 is stored as 40. Frames of other classes keep their length.
                dataLength = 40;
            }
            resultEntrySdbARIOCREntryStruct.DataLength = dataLength;
            // frameID is kept in a local because it is also the key for matching the sync domain
            // frame blocks below.
            int frameID = (int)frameData.FrameID;
            resultEntrySdbARIOCREntryStruct.FrameID = frameID;
            resultEntrySdbARIOCREntryStruct.SendClockFactor = (int)frameData.SendClockFactor;
            // Reduction ratio and phase come from the device-local values.
            // GetLocalScfAdaptionEntry uses the controller-local values instead.
            resultEntrySdbARIOCREntryStruct.ReductionRatio = (int)frameData.DeviceLocalReductionRatio;
            resultEntrySdbARIOCREntryStruct.Phase = (int)frameData.DeviceLocalPhase;
            resultEntrySdbARIOCREntryStruct.Sequence = (int)frameData.Sequence;
            resultEntrySdbARIOCREntryStruct.WatchDogFactor = (int)frameData.WatchdogFactor;
            resultEntrySdbARIOCREntryStruct.DataHoldFactor = (int)frameData.DataHoldFactor;

            // get framesendoffset
            if (frameData.FrameClass == (long)FrameClass.ClassRT3 /* syncframe class */)
            {
                // frameBlocks is passed by ref and acts as a cache across calls. Only the first
                // RT3 call with a null list loads the blocks from the sync domain's AcfSyncDomain
                // and stores them in the caller's variable, so later calls reuse them.
                if (frameBlocks == null)
                {
                    IConfigBase syncDomain = NavigationUtilities.GetSyncDomainOfInterface(deviceInterfaceSubmodule);
                    if (syncDomain != null)
                    {
                        var syncDomainAcf = syncDomain.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
                        if (syncDomainAcf != null)
                        {
                            frameBlocks = syncDomainAcf.GetSDB2008FrameBlocks(deviceInterfaceSubmodule);
                        }
                    }
                }

                // The loop scans for a block with the same FrameID. If no block qualifies, the
                // frame send offset stays at the struct's default.
                foreach (ICytatoOutputFrame frameBlock in frameBlocks)
                {
                    if (frameBlock.FrameID == frameID)
                    {
                        // Local must be checked, because of FrameID collisions
                        if (!(frameData is IPnDfpFrameData) ||
                            ((frameData.FrameDirection != 0 || frameBlock.Local != 1) &&
                             (frameData.FrameDirection != 1 || frameBlock.Local != 0)))
                        {
                            // For DFP frame data, a block with a matching FrameID is rejected when
                            // the direction is 0 and Local is 1, or when the direction is 1 and
                            // Local is 0. For other frame data, the first FrameID match is
                            // accepted.
                            resultEntrySdbARIOCREntryStruct.SetFrameSendOffset(frameBlock.FrameSendOffset);
                            // The break makes the first accepted block win, even when later blocks
                            // carry the same FrameID.
                            break;
                        }
                    }
                }
            }
            else
            {
                // Frames that are not RT3 get UInt32.MaxValue as their frame send offset.
                resultEntrySdbARIOCREntryStruct.SetFrameSendOffset(UInt32.MaxValue);
            }

                // This runs last, so values supplied by the device take precedence over everything
                // set above, including the frame send offset.
                ModifyIOCRDataBlock(deviceInterfaceSubmodule, ref resultEntrySdbARIOCREntryStruct);

            return resultEntrySdbARIOCREntryStruct;
        }

        private static void ModifyIOCRDataBlock(IConfigBase deviceInterfaceSubmodule, ref IOCREntryStruct sdbARIOCREntryStruct)
        {
            // The IOCRDataBlockModifications method is invoked through the submodule's
            // BaseActions. Its results are read back from the same Arguments dictionary, so the
            // called method has to put these keys there.
            IMethodData scfAdaptionMethodData = deviceInterfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
            scfAdaptionMethodData.Name = "IOCRDataBlockModifications";

            if (deviceInterfaceSubmodule.BaseActions.CallMethod(scfAdaptionMethodData))
            {
                // The struct changes only when the call succeeds and ReturnValue is non-null, and
                // otherwise it keeps the values from CreatesdbARIOCREntryStruct. The direct (int)
                // casts need boxed int values under their keys, while the last two fields go
                // through Convert and accept other numeric types.
                if (scfAdaptionMethodData.ReturnValue != null)
                {
                    sdbARIOCREntryStruct.SendClockFactor = (int)scfAdaptionMethodData.Arguments["SendClockFactor"];
                    sdbARIOCREntryStruct.ReductionRatio = (int)scfAdaptionMethodData.Arguments["ReductionRatio"];
                    sdbARIOCREntryStruct.Phase = (int)scfAdaptionMethodData.Arguments["Phase"];
                    sdbARIOCREntryStruct.Sequence = (int)scfAdaptionMethodData.Arguments["Sequence"];
                    sdbARIOCREntryStruct.SetFrameSendOffset(Convert.ToUInt32(scfAdaptionMethodData.Arguments["FrameSendOffset"]));
                    // A PnIOFrameClass of 6 is stored as RT class 2, and any other value is stored
                    // unchanged. For example, 3 stays 3.
                    sdbARIOCREntryStruct.RTClass = Convert.ToInt32(scfAdaptionMethodData.Arguments["PnIOFrameClass"]).Equals(6) ? 2 : Convert.ToInt32(scfAdaptionMethodData.Arguments["PnIOFrameClass"]);
                }
            }
        }

        /// <summary>
        /// Assembles the frame ressource table data in the base/plus compatibility format.
        /// /// </summary>
        /// <param name="sdbStrategy">The SDB strategy.</param>
        /// <returns>
        /// Frame Ressource Tabel Data
        /// </returns>
        internal static byte[] GetFrameRessourceTableDataPlus(IPnDeviceSdbStrategy sdbStrategy)
        {
            FrameRessourceDataStruct frameRessourceStruct = new FrameRessourceDataStruct();
            frameRessourceStruct.BlockVersion = 256;
            int countFrameRessources = 0;
            // The strategy is asked twice, first with true and then with false, and each non-null
            // answer becomes a sub-block in that order. The count is therefore 0, 1 or 2.
            byte[] frameRessource = sdbStrategy.GetFrameRessource(true);
            if (frameRessource != null)
            {
                frameRessourceStruct.AddSubBlock(frameRessource);
                countFrameRessources++;
            }
            frameRessource = sdbStrategy.GetFrameRessource(false);
            if (frameRessource != null)
            {
                frameRessourceStruct.AddSubBlock(frameRessource);
                countFrameRessources++;
            }
            frameRessourceStruct.FrameRessourcesCount = countFrameRessources;
            // The returned number of zero bytes is appended so the total length reaches a multiple
            // of 16. For example, a 40-byte block gets 8 bytes of padding.
            int bytesAlignment = BufferManager.Alignment(frameRessourceStruct.ToByteArray.Length, 16);
            if (bytesAlignment != 0)
            {
                frameRessourceStruct.AddAlignment(new byte[bytesAlignment]);
            }
            // Unlike most builders here, this one returns the block even when it holds no frame
            // resources.
            return frameRessourceStruct.ToByteArray;
        }

        /// <summary>
        /// Build the IOConfigDataPlus block
        /// </summary>
        /// <param name="interfaceSubmodule">the "PN-IO" module or a device interface submodule (can be a virtual one)</param>
        /// <returns>The data of the block IOConfigDataPlus</returns>
        internal static byte[] GetIOConfigDataPlus(IConfigBase interfaceSubmodule)
        {
            // The three lengths are produced together by GetDataLengthsforIDevice through out
            // parameters.
            int maxInputLength = 0, maxOutputLength = 0, maxDataLength = 0;
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            // The number of ARs comes from the shared-device information of the underlying core
            // object, based on the use case.
            int numberOfAR = (int)IntegratedSharedIAndIoDeviceService.GetSharedDeviceInfo(interfaceSubmodule.CoreObject).PnIoNumberOfARBasedOnUseCase;

            GetDataLengthsforIDevice(interfaceSubmodule, out maxInputLength, out maxOutputLength, out maxDataLength);
            IoConfigDataStruct ioConfigStruct = new IoConfigDataStruct();
            ioConfigStruct.MaxInputLength = maxInputLength;
            ioConfigStruct.MaxOutputLength = maxOutputLength;
            ioConfigStruct.MaxDataLength = maxDataLength;
            ioConfigStruct.NumberOfAR = numberOfAR;
            // The multicast CR counts are fixed at 0. The additional input and output CR counts
            // come from attributes that default to 0, and each lookup gets a fresh code via
            // GetNew.
            ioConfigStruct.NumberOfAdditionalMulticastProviderCR = 0;
            ioConfigStruct.NumberOfMulticastConsumerCR = 0;
            ioConfigStruct.NumberOfAdditionalInputCR = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoNumberOfAdditionalInputCR", attributeAccessCode.GetNew(), 0);
            ioConfigStruct.NumberOfAdditionalOutputCR = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoNumberOfAdditionalOutputCR", attributeAccessCode.GetNew(), 0);
            return ioConfigStruct.ToByteArray;
        }

        /// <summary>
        /// Assembles the local scf adaption record of the iocbox in format of MS-PNHP 
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule for which the local scf adaption record are generated(can be a virtual one)</param>
        /// <param name="ioDeviceObject">The object of the io device or io virtual device</param>
        /// <returns>the local scf block, or null, if there is none</returns>
        internal static byte[] GetLocalSCFAdaptionDataPlus(
           IConfigBase interfaceSubmodule, IConfigBase ioDeviceObject)
        {
            int scfAdaptionCount = 0;
            byte[] scfAdaptionEntry;
            LocalSCFAdaptionDataStruct localSCFAdaptionStruct = new LocalSCFAdaptionDataStruct();

            // Frame data is gathered from the IO device object, not from the interface submodule
            // passed in.
            List<IPnFrameData> frameDataObjects = NavigationUtilities.GetPnFrameDataListOfIODevice(ioDeviceObject, false);

            // A null list, or one with fewer than two entries, throws PNFunctionsException, so a
            // single frame is already an error.
            if (frameDataObjects == null || frameDataObjects.Count < 2)
            {
                throw new PNFunctionsException("Could not found any PnFrameData objects aggregated on the device interface submodule.");
            }

            foreach (IPnFrameData frameData in frameDataObjects)
            {
                // Null frame data is skipped. An entry is counted only when
                // GetLocalScfAdaptionEntry returns a non-empty array, so frames that already run
                // at the controller's send clock and a missing controller both add nothing.
                scfAdaptionEntry = (frameData == null) ? null : GetLocalScfAdaptionEntry(interfaceSubmodule, frameData);
                if ((scfAdaptionEntry != null) && (scfAdaptionEntry.Length > 0))
                {
                    localSCFAdaptionStruct.AddSubBlock(scfAdaptionEntry);
                    scfAdaptionCount++;
                }
            }

            localSCFAdaptionStruct.SCFEntrieCount = scfAdaptionCount;

            // Padding to a multiple of 32 is added before the count check. It has no effect when
            // the count is zero, because null is returned then.
            int bytesAlignment = BufferManager.Alignment(localSCFAdaptionStruct.ToByteArray.Length, 32);
            if (bytesAlignment > 0)
            {
                localSCFAdaptionStruct.AddAlignment(new byte[bytesAlignment]);
            }

            // Null means no frame needed an adaption, for example when every frame shares the
            // controller's send clock factor.
            if (localSCFAdaptionStruct.SCFEntrieCount <= 0)
            {
                return null;
            }
            return localSCFAdaptionStruct.ToByteArray;
        }
       
        /// <summary>
        /// Assembles the local scf adaption block in the base/plus compatibility format.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule for which the local scf adaption block is created in base compatibility representation.</param>
        /// <param name="frameData">The frame data for which the local scf adaption block is created in plus compatibility representation.</param>
        /// <returns>the local scf block, or null, if there is none</returns>
        internal static byte[] GetLocalScfAdaptionEntry(IConfigBase interfaceSubmodule, IPnFrameData frameData)
        {
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            // get controller
            IConfigBase controller = NavigationUtilities.GetControllerOfDevice(interfaceSubmodule);
            // Without a controller there is nothing to adapt to, so null is returned and
            // GetLocalSCFAdaptionDataPlus skips the frame.
            if (controller == null)
            {
                return null;
            }

            attributeAccessCode.Reset();

            // The controller's transient send clock factor is read with a fallback of 0.
            long pnSendClockFactor = AttributeUtilities.GetTransientPnSendClockFactor(controller, 0);

            if (pnSendClockFactor == frameData.SendClockFactor)
            {
                // An empty array means no adaption is needed. For example, a controller factor of
                // 32 and a frame factor of 32 give this result, and the caller does not count it.
                return new byte[0];
            }
            else
            {
                LocalSCFAdaptionEntryStruct localSCFAdaptionEntryStruct = new LocalSCFAdaptionEntryStruct();
                // A non-zero IOCRReferenceNo from the frame is used as is. Otherwise direction 0
                // gives reference 1 and any other direction gives 2.
                if (frameData.IOCRReferenceNo != 0)
                {
                    localSCFAdaptionEntryStruct.IOCRReference = frameData.IOCRReferenceNo;
                }
                else
                {
                    localSCFAdaptionEntryStruct.IOCRReference = (frameData.FrameDirection == 0) ? 1 : 2;
                }
                // The local send clock is the controller's factor. Reduction ratio and phase come
                // from the controller-local values of the frame, while the sequence is the frame's
                // own.
                localSCFAdaptionEntryStruct.LocalSendClockFactor = (int)pnSendClockFactor;
                localSCFAdaptionEntryStruct.LocalReductionRatio = (int)frameData.ControllerLocalReductionRatio;
                localSCFAdaptionEntryStruct.LocalPhase = (int)frameData.ControllerLocalPhase;
                localSCFAdaptionEntryStruct.LocalSequence = (int)frameData.Sequence;
                // The local frame send offset is always UInt32.MaxValue here, matching the value
                // used for frames that are not RT3.
                localSCFAdaptionEntryStruct.LocalFrameSendOffset = UInt32.MaxValue;

                // Watchdog and data hold factors are written only when the controller supports
                // non-power-of-two adaption, and both receive the same computed value. Otherwise
                // they stay at the struct's defaults.
                if (controller.AttributeAccess.GetAnyAttribute<bool>("PnIoScfAdaptionNonPow2Supported", attributeAccessCode.GetNew(), false))
                {
                    int newWatchdogFactor = CalcLocalWatchDogFactor(frameData, pnSendClockFactor);
                    localSCFAdaptionEntryStruct.LocalWatchdogFactor = newWatchdogFactor;
                    localSCFAdaptionEntryStruct.LocalDataHoldFactor = newWatchdogFactor;
                }

                return localSCFAdaptionEntryStruct.ToByteArray;
            }
        }

        /// <summary>
        /// Assembles the AR record table.
        /// </summary>
        /// <param name="sdbStrategy">The SDB strategy.</param>
        /// <returns>Byte array of the AR record data</returns>
        internal static byte[] GetARRecordTablePlus(IPnDeviceSdbStrategy sdbStrategy)
        {
            int arRecordsCount = 0;
            ArRecordDataStruct arRecordData = new ArRecordDataStruct();
            bool generateArRecords;
            // If AR records are not supported at all, null is returned. If they are supported but
            // generation is off, parameter speedup is unsupported, or the AR type is 32, no record
            // is added and null is returned through the count check.
            if (sdbStrategy.IsARRecordSupported(out generateArRecords))
            {
                if (generateArRecords && sdbStrategy.IsParamSpeedupSupported() && sdbStrategy.GetArType() != 32)
                {
                    foreach (byte[] arRecord in sdbStrategy.GetARRecordData())
                    {
                        // Each record is padded to a multiple of 8 by copying it into a larger
                        // zero-filled array, so the strategy's array is left unmodified. For
                        // example, a 13-byte record becomes 16 bytes with 3 trailing zeros.
                        int bytesAlignment = BufferManager.Alignment(arRecord.Length, 8);
                        if (bytesAlignment != 0)
                        {
                            byte[] tempArRecord = new byte[arRecord.Length + bytesAlignment];
                            Array.Copy(arRecord, 0, tempArRecord, 0, arRecord.Length);
                            arRecordData.AddSubBlock(tempArRecord);
                        }
                        else
                        {
                            arRecordData.AddSubBlock(arRecord);
                        }
                        arRecordsCount++;
                    }
                }

                // The count is set only after the loop, so it equals the number of sub-blocks that
                // were added.
                arRecordData.RecordCount = arRecordsCount; 
                if (arRecordData.RecordCount <= 0)
                {
                    return null;
                }
                return arRecordData.ToByteArray;
            }
            return null;
        }

        /// <summary>
        /// Returns the content of AlarmCRDataRecord
        /// </summary>
        /// <param name="sdbStrategy">The SDB strategy.</param>
        /// <returns>the alarm CR data recordin Base format</returns>
        internal static byte[] GetAlarmCRData(IPnDeviceSdbStrategy sdbStrategy)
        {
            AlarmCRDataRecordStruct alarmCRdataRecordStruct = new AlarmCRDataRecordStruct();
            alarmCRdataRecordStruct.AlarmCRBlockVersion = 256; // Hi=01 Lo=00
            alarmCRdataRecordStruct.AlarmCRType = 1; // Only RTA
            // Timeout factor and retries come from dedicated strategy calls. The properties and
            // the two tag header values are strategy attributes that use the literal fallbacks
            // shown when they are absent.
            alarmCRdataRecordStruct.RTATimeoutFactor = sdbStrategy.GetRTATimeoutFactor();
            alarmCRdataRecordStruct.RTARetries = sdbStrategy.GetRTARetries();
            alarmCRdataRecordStruct.AlarmCRProperties = sdbStrategy.GetAttributeValue("AlarmCRProperties", 0);
            alarmCRdataRecordStruct.AlarmCRTagHeaderHigh = sdbStrategy.GetAttributeValue("AlarmCRTagHeaderHigh", 0xC000);
            alarmCRdataRecordStruct.AlarmCRTagHeaderLow = sdbStrategy.GetAttributeValue("AlarmCRTagHeaderLow", 0xA000);
            alarmCRdataRecordStruct.Ethertype = 0x88C2; // PNIO

            return alarmCRdataRecordStruct.ToByteArray;
        }

        /// <summary>
        /// Assembles the submodule properties plus data.
        /// </summary>
        /// <param name="sdbStrategy">The SDB strategy.</param>
        /// <param name="modules">The modules.</param>
        internal static SubmodulePropertiesStruct GetSubmodulePropertiesPlus(IPnDeviceSdbStrategy sdbStrategy, IList<object> modules)
        {
            SubmodulePropertiesStruct submodulePropertiesStruct = new SubmodulePropertiesStruct();
            // Each API is built independently. Only APIs whose block contains at least one slot
            // are added, and the API number is written only on those blocks.
            uint[] apis = sdbStrategy.GetAPIs();

            int countApis = 0;
            foreach (uint api in apis)
            {
                SubmodulePropertiesAPIStruct submodulePropertiesAPIStruct = GetSubmodulePropertiesAPIData(api, sdbStrategy, modules);
                if (submodulePropertiesAPIStruct.BlockCount > 0)
                {
                    submodulePropertiesAPIStruct.API = api;
                    submodulePropertiesStruct.AddSubBlock(submodulePropertiesAPIStruct.ToByteArray);
                    countApis++;
                }
            }
            // APICount counts the added API blocks only. When it is zero the method returns null,
            // so callers must handle a missing struct.
            submodulePropertiesStruct.APICount = countApis;
            if (submodulePropertiesStruct.APICount <= 0)
            {
                return null;
            }
            return submodulePropertiesStruct;
        }

        /// <summary>
        /// Assembles the submodule properties API data.
        /// </summary>
        /// <param name="api">The current API.</param>
        /// <param name="sdbStrategy">The SDB strategy.</param>
        /// <param name="modules">The modules.</param>
        /// <returns>Byte array of the submodule properties API data</returns>
        internal static SubmodulePropertiesAPIStruct GetSubmodulePropertiesAPIData(long api, IPnDeviceSdbStrategy sdbStrategy, IList<object> modules)
        {
            SubmodulePropertiesAPIStruct submodulePropertiesAPIStruct = new SubmodulePropertiesAPIStruct();
            // Each module yields one slot block, which is added only when it has at least one
            // submodule. BlockCount on this struct is what GetSubmodulePropertiesPlus tests.
            foreach (object module in modules)
            {
                SubmodulePropertiesSlotStruct submodulePropertiesSlotStruct = GetSubmodulePropertiesSlotData(module, api, sdbStrategy);
                if (submodulePropertiesSlotStruct.SubmoduleCount > 0)
                {
                    submodulePropertiesAPIStruct.AddSubblock(submodulePropertiesSlotStruct.ToByteArray);
                }
            }
            return submodulePropertiesAPIStruct;
        }

        /// <summary>
        /// Assembles the submodule properties slot data.
        /// </summary>
        /// <param name="module">The submodule of the IO device.</param>
        /// <param name="api">The current API.</param>
        /// <param name="sdbStrategy">The SDB strategy.</param>
        /// <returns>Byte array of the submodule properties slot data</returns>
        internal static SubmodulePropertiesSlotStruct GetSubmodulePropertiesSlotData(object module, long api, IPnDeviceSdbStrategy sdbStrategy)
        {
            SubmodulePropertiesSlotStruct submodulePropertiesSlotStruct = new SubmodulePropertiesSlotStruct();
            // The slot number and the submodule list both come from the strategy. Each submodule's
            // subslot data for this API is appended exactly as the strategy returns it.
            submodulePropertiesSlotStruct.SlotNumber = sdbStrategy.GetSlotNumber(module);
            foreach (object submodule in sdbStrategy.GetSubmodules(module))
            {
                byte[] submoduleData = sdbStrategy.GetSubmodulePropertiesSubslotData(module, submodule, api);
                submodulePropertiesSlotStruct.AddSubmodule(submoduleData);
            }
            return submodulePropertiesSlotStruct;
        }

        /// <summary>
        /// Assembles the data records configuration as byte array.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="interfaceSubmodule">The interface submodule(can be a virtual one).</param>
        /// <param name="ioControllerInterface">The io controller interface(can be a virtual one).</param>
        /// <param name="sdbStrategy">The SDB strategy.</param>
        /// <returns>Byte array of data records configuration</returns>
        internal static byte[] GetDataRecordsConf(IConfigBase module, IConfigBase interfaceSubmodule, IConfigBase ioControllerInterface, IPnDeviceSdbStrategyBase sdbStrategy)
        {
            // A missing module or controller interface yields an empty array rather than null.
            if (module == null || ioControllerInterface == null)
            {
                return new byte[0];
            }

            // The record set starts with the module's own parameter datasets, parsed from its slot
            // block. An empty struct stands in when there are none.
            ParameterDataBlockStruct recordsData = GetParamDataBlock(module, ioControllerInterface);
            if (recordsData == null)
            {
                recordsData = new ParameterDataBlockStruct();
            }

            // The isochronous dataset is appended for every kind of module, before the
            // kind-specific datasets.
            ParameterDatasetStruct isochrondata = GetIsochronBlock(module, interfaceSubmodule);
            if (isochrondata != null)
            {
                recordsData.AddParamDSBlock(isochrondata);
            }

            // For interface submodules, datasets are appended in the fixed order below. Most
            // builders are skipped on null or empty output, but the IR subframe and interface
            // adjust builders are checked only for null, so an empty array from them is still
            // added.
            if (DeviceItemType.IsInterfaceSubmodule(module))
            {
                // Without a strategy, only the parsed datasets and the isochronous dataset are
                // returned, and no interface datasets are added.
                if (sdbStrategy == null)
                {
                    if (recordsData != null)
                        return recordsData.ToByteArray;

                    return new byte[0];
                }

                // The PDIR data is built from the strategy's own module list, not from the module
                // alone.
                byte[] data = GetPDIRDataPlus(module, sdbStrategy, sdbStrategy.GetModules());
                if ((data != null) && (data.Length > 0))
                {
                    ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                    resultRecordDataConf.ParaDSNumber = 0x802C;
                    resultRecordDataConf.AddParaBlock(data);
                    recordsData.AddParamDSBlock(resultRecordDataConf);
                }

                bool isPortSpecific;
                byte[] interfaceData = SdbUtility.GetPDInterfaceMrpDataCheck(module, out isPortSpecific);

                if ((interfaceData != null) && (interfaceData.Length > 0))
                {
                    ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                    resultRecordDataConf.ParaDSNumber = 0x8051;
                    resultRecordDataConf.AddParaBlock(interfaceData);
                    recordsData.AddParamDSBlock(resultRecordDataConf);
                }
                interfaceData = SdbUtility.GetPDInterfaceMrpDataAdjust(module, out isPortSpecific);
                if ((interfaceData != null) && (interfaceData.Length > 0))
                {
                    ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                    resultRecordDataConf.ParaDSNumber = 0x8052;
                    resultRecordDataConf.AddParaBlock(interfaceData);
                    recordsData.AddParamDSBlock(resultRecordDataConf);
                }

                data = GetPdSyncDataPlus(module);
                if ((data != null) && (data.Length > 0))
                {
                    ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                    resultRecordDataConf.ParaDSNumber = 0x802D;
                    resultRecordDataConf.AddParaBlock(data);
                    recordsData.AddParamDSBlock(resultRecordDataConf);
                }

                // The time sync dataset requires time sync over PTCP to be activated on the
                // module. It also requires either the debug setting for the interface submodule,
                // or that neither the interface submodule nor the controller interface is ASOM
                // based.
                if ((NetworkDebugSettings.IsTimeSyncOverPTCPEnabled(interfaceSubmodule.CoreObject) ||
                     (!interfaceSubmodule.IsAsomBased() && !ioControllerInterface.IsAsomBased())) &&
                    IsTimeSyncOverPtcpActivated(module))
                {
                    var dataArray = TimeSyncOverPtcpSdbUtility.GetPdSyncTimeData(module);
                    if (dataArray is { Length: > 0 })
                    {
                        ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                        resultRecordDataConf.ParaDSNumber = 0x802E;
                        resultRecordDataConf.AddParaBlock(dataArray);
                        recordsData.AddParamDSBlock(resultRecordDataConf);
                    }
                }

                // Only null is filtered here, so an empty array still produces a dataset.
                data = SdbUtility.GetPDIRSubframeData(module);
                if (data != null)
                {
                    ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                    resultRecordDataConf.ParaDSNumber = 0x8020;
                    resultRecordDataConf.AddParaBlock(data);
                    recordsData.AddParamDSBlock(resultRecordDataConf);
                }

                bool dummy;
                interfaceData = SdbUtility.GetPDInterfaceAdjustBlock(module, out dummy);
                if (interfaceData != null)
                {
                    ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                    resultRecordDataConf.ParaDSNumber = 0x8071;
                    resultRecordDataConf.AddParaBlock(interfaceData);
                    recordsData.AddParamDSBlock(resultRecordDataConf);
                }

                byte[] cimSnmpData = GetCIMSNMPAdjustBlock(module);
                if ((cimSnmpData != null) && (cimSnmpData.Length > 0))
                {
                    ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                    resultRecordDataConf.ParaDSNumber = 0x8200;
                    resultRecordDataConf.AddParaBlock(cimSnmpData);
                    recordsData.AddParamDSBlock(resultRecordDataConf);
                }

                // The fast startup check uses the controller interface's core object. The dataset
                // itself is built from interfaceSubmodule and arrives as a complete dataset struct
                // rather than as raw bytes.
                if (IsFastStartupActivated(module, ioControllerInterface.CoreObject))
                {
                    var interfaceDataParameterBlock = GetPDFSUDataAdjust(interfaceSubmodule);

                    if(interfaceDataParameterBlock != null)
                    {
                        recordsData.AddParamDSBlock(interfaceDataParameterBlock);
                    }
                }

                // TAILOR logic  - -------------------------------------------------------
                TailorSdbLogicDecentral tailorSdbLogic = new TailorSdbLogicDecentral(ioControllerInterface, interfaceSubmodule);
                // A new tailor logic object is created on every call from the controller interface
                // and the interface submodule. A null dataset from it is skipped.
                ParameterDatasetStruct resultTailorDataConf = tailorSdbLogic.GetPDMasterTailorDataDatasetStruct();

                if (resultTailorDataConf != null)
                {
                    recordsData.AddParamDSBlock(resultTailorDataConf);
                }

            }
            else if (DeviceItemType.IsPort(module))
            {
                // Ports get port-specific datasets. Modules that are neither interface submodules
                // nor ports keep only the parsed and isochronous datasets.
                GetDatarecordsConfPort(recordsData, module, interfaceSubmodule);
            }

            if (recordsData == null)
                return new byte[0];

            return recordsData.ToByteArray;
        }

        private static void GetDatarecordsConfPort(ParameterDataBlockStruct recordsData, IConfigBase module, IConfigBase interfaceSubmodule)
        {
            // Port datasets are appended in a fixed order. Each is skipped on null, while an empty
            // array would still be added.
            byte[] data = GetPDPortMrpDataAdjustPlus(interfaceSubmodule, module);
            if (data != null)
            {
                ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                resultRecordDataConf.ParaDSNumber = 0x8053;
                resultRecordDataConf.AddParaBlock(data);
                recordsData.AddParamDSBlock(resultRecordDataConf);
            }

            // The two MRP interconnection datasets are generated only while this feature flag is
            // enabled, with the check dataset before the adjust dataset.
            if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-EnableMrpInterconnection"))
            {
                data = GetPDPortMrpIcDataCheckPlus(module);
                if (data != null)
                {
                    ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                    resultRecordDataConf.ParaDSNumber = 0x8056;
                    resultRecordDataConf.AddParaBlock(data);
                    recordsData.AddParamDSBlock(resultRecordDataConf);
                }

                data = GetPDPortMrpIcDataAdjustPlus(module);
                if (data != null)
                {
                    ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                    resultRecordDataConf.ParaDSNumber = 0x8055;
                    resultRecordDataConf.AddParaBlock(data);
                    recordsData.AddParamDSBlock(resultRecordDataConf);
                }
            }

            // The port data adjust and check builders take module.ConfigObject with the port
            // interface type, and only the check builder also receives the interface submodule.
            data = GetPortDataAdjustPlus(module.ConfigObject, (PnInterfaceType)PnInterfaceTypeValues.PnPortInterface);
            if (data != null)
            {
                ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                resultRecordDataConf.ParaDSNumber = 0x802F;
                resultRecordDataConf.AddParaBlock(data);
                recordsData.AddParamDSBlock(resultRecordDataConf);
            }

            data = GetPortDataCheckPlus(module.ConfigObject, interfaceSubmodule, (PnInterfaceType)PnInterfaceTypeValues.PnPortInterface);
            if (data != null)
            {
                ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                resultRecordDataConf.ParaDSNumber = 0x802B;
                resultRecordDataConf.AddParaBlock(data);
                recordsData.AddParamDSBlock(resultRecordDataConf);
            }

            // The FO adjust dataset requires an activated FO port. The FO check dataset
            // additionally requires IsPDPortFODataCheckToGenerate and takes no module argument.
            if (SdbUtility.IsFOPortActivated(module))
            {
                data = CompileUtility.GetPdPortFoDataAdjust(module);
                if (data != null)
                {
                    ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                    resultRecordDataConf.ParaDSNumber = 0x8062;
                    resultRecordDataConf.AddParaBlock(data);
                    recordsData.AddParamDSBlock(resultRecordDataConf);
                }

                if (SdbUtility.IsPDPortFODataCheckToGenerate(module))
                {
                    data = CompileUtility.GetPdPortFoDataCheck();
                    if (data != null)
                    {
                        ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                        resultRecordDataConf.ParaDSNumber = 0x8061;
                        resultRecordDataConf.AddParaBlock(data);
                        recordsData.AddParamDSBlock(resultRecordDataConf);
                    }
                }
            }

            // The SFP check dataset is decided independently of the FO datasets.
            if (SdbUtility.IsPDPortSFPDataCheckToGenerate(module))
            {
                data = CompileUtility.GetPDPortSFPDataCheck(module);
                if (data != null)
                {
                    ParameterDatasetStruct resultRecordDataConf = new ParameterDatasetStruct();
                    resultRecordDataConf.ParaDSNumber = 0x8063;
                    resultRecordDataConf.AddParaBlock(data);
                    recordsData.AddParamDSBlock(resultRecordDataConf);
                }
            }
        }

        private static byte[] GetCIMSNMPAdjustBlock(IConfigBase interfaceSubModule)
        {
            // Only device interface submodules get this record. Any other module returns null, and
            // the caller skips it.
            if (!AttributeUtilities.IsDeviceInterfaceSubmodule(interfaceSubModule))
                return null;

            // The IO device is the container of the interface submodule. The record method runs on
            // the device and receives the interface's core object under the ConnectedInterface
            // key.
            IConfigBase ioDevice = interfaceSubModule.ConfigObject.GetLinkedObject(DeviceItemData.Container);
            if (ioDevice == null)
                return null;

            IMethodData methodData = ioDevice.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetCimSnmpAdjustRecord";
            methodData.Arguments.Add("ConnectedInterface", interfaceSubModule.ConfigObject.CoreObject);

            // A missing BaseActions, a failed call and a null ReturnValue all end in null, which
            // GetDataRecordsConf treats as no dataset.
            if (ioDevice.BaseActions == null)
                return null;

            if (!ioDevice.BaseActions.CallMethod(methodData))
                return null;

            if (methodData.ReturnValue == null)
                return null;

            // ReturnValue is cast directly, so the device method must return a byte array.
            return (byte[])methodData.ReturnValue;
        }

        private static byte[] GetSlotBlock_Native(IConfigBase module)
        {
            // The method data carries fixed SdbVersion and GetDatasetsAlways arguments. Its result
            // is the raw slot block that GetParamDataBlock parses.
            IMethodData methodData = module.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetSlotBlock";
            methodData.Arguments["SdbVersion"] = (int)0x03;
            methodData.Arguments["GetDatasetsAlways"] = (int)0x01;

            // BaseActions is checked only after the method data is created, and any failure
            // returns null.
            if (module.BaseActions == null)
                return null;

            if (!module.BaseActions.CallMethod(methodData))
                return null;

            if (methodData.ReturnValue == null)
                return null;

            return (byte[])methodData.ReturnValue;
        }
        /// <summary>
        /// This wrapper caches per core object id under the name GetSlotBlock, so repeated builds
        /// of the same module call the device method once.
        /// </summary>
        internal static byte[] GetSlotBlock_Cached(IConfigBase module)
        {
            byte[] returnValue = null;

            var key = module.ConfigObject.CoreObject.Id;
            var cacheService = module.ConfigObject.HwcnBasicsFacade.CacheService;
            const string name = "GetSlotBlock";

            // On any load result other than Ok, the native call runs and its result is saved, even
            // when that result is null.
            if (cacheService.LoadData(key, name , out returnValue) != Siemens.Welrator.HwConfiguration.Basics.SystemData.CacheAccessCode.Ok)
            {
                returnValue = GetSlotBlock_Native(module);
                cacheService.SaveData(key, name, returnValue);
            }

            return returnValue;
        }

        /// <summary>
        /// Get an parameter block.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="controllerInterface">The controller interface</param>
        /// <returns>Parameter Block</returns>
        internal static ParameterDataBlockStruct GetParamDataBlock(IConfigBase module, IConfigBase controllerInterface)
        {
            // The slot block carries its parameter set count in byte 3, and its entry table starts
            // at offset 6. Blocks shorter than 4 bytes yield no datasets.
            byte[] dataArray = GetSlotBlock_Cached(module);
            if (dataArray == null)
                return null;

            if (dataArray.Length < 4)
                return null;

            int iUsedParamSets = dataArray[3];
            int offset = 6;

            AttributeAccessCode code = new AttributeAccessCode();
            // generateParameterBlock is false when there is no controller interface. It is passed
            // to the struct constructor and also decides whether a CRC is computed at the end.
            bool generateParameterBlock = controllerInterface != null && controllerInterface.AttributeAccess.GetAnyAttribute<bool>("PnIoGenerateSDB2003BlocksV1_1", code, false);

            ushort DiagAlarmParaDSOffset = 0;
            bool offsetsAvailable = false;
            // The entry format is inferred from the first entry's data offset, with its top bit
            // cleared, which marks where the table ends. For example, 2 sets with offset 22 give
            // (22-6)/2 = 8, and 8 % 8 = 0, so entries are 8 bytes. An offset of 18 gives 6, so
            // entries are 6 bytes.
            if (dataArray.Length > offset)
            {
                DiagAlarmParaDSOffset = SdbUtility.GetSwappedUInt16(dataArray, offset);
                DiagAlarmParaDSOffset &= 0x7FFF;

                offsetsAvailable = iUsedParamSets > 0 && ((DiagAlarmParaDSOffset - offset) / iUsedParamSets) % 8 == 0;
            }

            ParameterDataBlockStruct parameterDataBlockStruct = new ParameterDataBlockStruct(generateParameterBlock);
            for (int j = 0; j < iUsedParamSets; j++)
            {
                // actualOffset is the table stride: 6 bytes with 8-bit number and length fields,
                // or 8 bytes with 16-bit fields at +2 and +4.
                int actualOffset = 6;
                ushort DiagParaDSNumber;
                ushort DiagParaDSLength;
                ushort dsOffset = 0;
                if (offsetsAvailable)
                {
                    DiagParaDSNumber = SdbUtility.GetSwappedUInt16(dataArray, offset + 2);
                    DiagParaDSLength = SdbUtility.GetSwappedUInt16(dataArray, offset + 4);
                    actualOffset = 8;
                }
                else
                {
                    DiagParaDSNumber = dataArray[offset + 2];
                    DiagParaDSLength = dataArray[offset + 3];
                }

                // The buffer length is the data length rounded up to a multiple of 4. For example,
                // 10 becomes 12.
                int newLength = DiagParaDSLength + BufferManager.Alignment(DiagParaDSLength, 4);

                // The entry's first word is the dataset's data offset within the slot block, with
                // its top bit cleared as for the first entry.
                dsOffset = SdbUtility.GetSwappedUInt16(dataArray, offset);
                dsOffset &= 0x7FFF;

                byte[] paraBlock = new byte[newLength];
                IMethodData initDiagnosticAlarmBlock = module.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                initDiagnosticAlarmBlock.Name = "InitializeDiagnosticAlarmBlock";
                initDiagnosticAlarmBlock.Arguments["ParameterBlock"] = paraBlock;
                // The zeroed buffer is handed to InitializeDiagnosticAlarmBlock before the copy.
                // Bytes the copy does not reach, such as the alignment tail, keep what that method
                // wrote, and the call's result is not checked.
                module.BaseActions.CallMethod(initDiagnosticAlarmBlock);

                // Data is copied only when it lies entirely inside the slot block. For example,
                // offset 22 and length 10 against a 30-byte array give 32 > 30, so the buffer
                // keeps only its initialization.
                if (dsOffset + DiagParaDSLength <= dataArray.Length)
                {
                    Array.Copy(dataArray, dsOffset, paraBlock, 0, DiagParaDSLength);
                }

                ParameterDatasetStruct paraDataObj = new ParameterDatasetStruct();
                paraDataObj.AddParaBlock(paraBlock);
                paraDataObj.ParaDSNumber = DiagParaDSNumber;
                // ParaDSLength is the unpadded length, while the added block is the padded buffer.
                paraDataObj.ParaDSLength = DiagParaDSLength;
                parameterDataBlockStruct.AddParamDSBlock(paraDataObj);

                offset += actualOffset;
            }

            // For example, 22 bytes leave oddByte 2, so BlockLength grows by 2.
            int oddByte = parameterDataBlockStruct.ToByteArray.Length % 4;
            if (oddByte != 0)
            {
                // The block length is rounded up to the next multiple of 4.
                parameterDataBlockStruct.BlockLength += 4 - oddByte;
            }

            if (generateParameterBlock)
            {
                var crC64 = new Crc64();
                // The CRC is computed over ToByteArrayNetto after the length adjustment and stored
                // as PrmID, only when the SDB2003 attribute asked for the parameter block.
                parameterDataBlockStruct.PrmID = crC64.ComputeHash(parameterDataBlockStruct.ToByteArrayNetto);
            }

            return parameterDataBlockStruct;
        }
    }
}
