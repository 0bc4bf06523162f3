/*
 * Downloads the safety program's online control objects to the controller and checks them
 * afterwards. BuildMessages uploads any existing failsafe control and hands it to the HWCC
 * handler. DownloadFailsafeObjects then uploads or rebuilds the online runtime groups and the
 * control, fills them from the offline F-CPU data, and downloads the groups first and then the
 * control. PostDownloadCheck uploads the control again, warns when the actual and expected HWCC
 * differ, and compares the FCC config and the system info DB checksum before writing the change
 * log entry. The HWCC handler is shared state across all three phases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGridModel;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.Blocks.Attributes;
using Siemens.Welrator.Lang.CrossReference.Interfaces.Models;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Tia.FBlocks;
using Siemens.Welrator.Safety.Tia.KnowHow;
using Siemens.Welrator.Safety.Tia.OnlineService.Blocks.Attributes;
using Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;
using KnowHowIoChannelDriverInfo = Siemens.Welrator.Safety.Tia.KnowHow.IoChannelDriverInfo;
using OperandRange = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class FailsafePlusSafetyDownload : FailsafePlusSoftwareDownload
    {     
        /// <summary>
        /// Value written to the control's PLCSIM-communication attribute when simulation is
        /// allowed. It is converted to ushort when used.
        /// </summary>
        public static readonly uint CanSimulatePlcSimValue = 42;

        /// <summary>
        /// Safety system versions for which the PLCSIM-communication attribute is written as 0
        /// instead of CanSimulatePlcSimValue. Matching uses the set's default case-sensitive string
        /// comparison.
        /// </summary>
        private static readonly HashSet<string> s_PlcSimCommunicationUnsupportedSSVs = new HashSet<string>
        {
            "V1.6",
            "V2.0",
            "V2.1"
        };

        /// <summary>
        /// Decides which coded blocks get an always-copy link to their plain block in
        /// FillUpFromCodedToPlainAlwaysCopyRelations.
        /// </summary>
        private readonly IPlainCodedLinkLogic m_PlainCodedLinkLogic;

        /// <summary>
        /// Created once per instance by the factory, with this download passed in. It holds the
        /// failsafe control and the HWCC values that the fill-up and the post-download check read.
        /// </summary>
        private readonly IHwccHandler m_HwccHandler;

        internal FailsafePlusSafetyDownload(ILoadServiceData loadServiceData, DtoSwDownloadBase dtoSwDownloadBase, IDtoLoadServiceBase dtoLoadServiceBase,
            IFailsafeBlockIdentityStorage fBlockIdentityStorage, IFailsafeSignatureService fSignatureService, IPlainCodedLinkLogic plainCodedLinkLogic, IFailsafeDevSetting failsafeDevSetting, ISerialNumberLoadMessageDecision serialNumberLoadMessageDecision)
            : base(loadServiceData, dtoSwDownloadBase, dtoLoadServiceBase, fBlockIdentityStorage, fSignatureService, failsafeDevSetting, serialNumberLoadMessageDecision)
        {
            m_PlainCodedLinkLogic = plainCodedLinkLogic;
            // Uses m_DownloadServiceBlFactory, which the base constructor provides, so this line
            // must stay after the base call.
            m_HwccHandler = m_DownloadServiceBlFactory.CreateHwccHandler(this);
        }

        public override void BuildMessages()
        {
            // The base messages are built first. The control upload below only adds HWCC state to
            // the handler.
            base.BuildMessages();
            try
            {
                IFailsafeControl failsafeControl;
                if (FailsafeOnlineService.TryUploadFailsafeControlFromPlcToOnlineTree(out failsafeControl, AttributesFilter.AllAttributes))
                {
                    // The handler is updated only on a successful upload. A control set earlier
                    // stays in place otherwise, so the HasFailsafeControl check below can still be
                    // true.
                    m_HwccHandler.SetFailsafeControl(failsafeControl);
                }
                if (m_HwccHandler.HasFailsafeControl)
                {
                    m_HwccHandler.StoreAllRelevantFailsafeControlValues(false);
                }
            }
            catch (FOnlineOmsAccessException ex)
            {
                // Only OMS result -231 is turned into the inactive-safety message. Every other OMS
                // result, and any other exception type, propagates to the caller.
                if (ex.OmsResult == -231)
                {
                    SafetyCommonInactiveStoreMessage();
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Temporary connections opened by the upload are closed on success, on the handled
                // -231 case and on a rethrow alike.
                FailsafeOnlineService.CloseTemporaryConnections();
            }
        }

        public override long CalculateTotalDownloadSize()
        {
            // Fixed size, independent of how many runtime groups or blocks are downloaded.
            return 1000;
        }

        public override bool DownloadFailsafeObjects()
        {
            // These start as null so the finally block can dispose only what was actually
            // obtained, even when the first phase throws.
            IFailsafeControl failsafeControl = null;
            IList<IFailsafeRuntimeGroup> failsafeRtgs = null;
            try
            {
                bool successfullyReadRuntimegroupObjects;
                try
                {
                    // Phase one reads or creates the objects. An FOnlineException here yields the
                    // create-error message, while the download phase below yields the
                    // download-error message instead.
                    successfullyReadRuntimegroupObjects = TryGetRuntimeGroupObjects(out failsafeRtgs);
                    failsafeControl = GetOrCreateFailsafeControl();
                }
                catch (FOnlineException)
                {
                    CreateSafetyObjectErrorMessage();
                    return false;
                }

                try
                {
                    // Runtime groups are filled and downloaded only when they were read or
                    // rebuilt. The control is downloaded in either case, and always after the
                    // groups.
                    if (successfullyReadRuntimegroupObjects)
                    {
                        FillUpAndDownloadRuntimeGroups(failsafeRtgs);
                    }
                    FillUpAndDownloadFailsafeControl(failsafeControl);
                }
                catch (FOnlineException)
                {
                    DownloadSafetyObjectErrorMessage();
                    return false;
                }                
            }
            finally
            {
                // Runs on every return path, including the two early false returns. Every runtime
                // group in the list is disposed individually.
                failsafeControl?.Dispose();
                if (failsafeRtgs != null)
                {
                    foreach (IFailsafeRuntimeGroup fRtg in failsafeRtgs)
                    {
                        fRtg.Dispose();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fills the online groups from the offline groups, then writes and downloads them one at a
        /// time by Rid. Each group is written to the online tree before its own download. Without
        /// an F-CPU nothing is written or downloaded.
        /// </summary>
        private void FillUpAndDownloadRuntimeGroups(IList<IFailsafeRuntimeGroup> failsafeRtgs)
        {
            ILoadServiceOfflineTargetData offlineTargetData = LoadServiceData.LoadServiceOfflineTargetData;
            if (offlineTargetData.HasFCpu)
            {
                IFCpu fCpu = offlineTargetData.FCpu;
                // Throws when the online and offline group counts differ. DownloadFailsafeObjects
                // handles that only if the thrown exception is an FOnlineException.
                FillUpFailsafeRuntimegroupAttributes(failsafeRtgs, fCpu.FailsafeProgram.Runtimegroups);
                foreach (IFailsafeRuntimeGroup fRtg in failsafeRtgs)
                {
                    fRtg.WriteToOnlineTree(fCpu.FProgramSettings.ConsistentUploadEnabled);
                    FailsafeOnlineService.DownloadFailsafeRuntimeGroupToDevice(fRtg.Rid);
                }
            }            
        }

        private void FillUpAndDownloadFailsafeControl(IFailsafeControl failsafeControl)
        {
            try
            {
                // Attributes are filled before the handler gets the control and before it is
                // written. A control that GetOrCreateFailsafeControl created is registered with
                // the handler only here.
                FillUpFailsafeControlAttributes(failsafeControl);
                m_HwccHandler.SetFailsafeControl(failsafeControl);
                failsafeControl.WriteToOnlineTree();
                // The device download is addressed by the offline F-CPU object, after the control
                // has been written to the online tree.
                FailsafeOnlineService.DownloadFailsafeControlToDevice(LoadServiceData.LoadServiceOfflineTargetData.FCpu);
            }
            catch (FOnlineException)
            {
                throw;
            }
        }

        /// <summary>
        /// Overridden with an empty body, so this download produces no normal load messages of its
        /// own.
        /// </summary>
        protected override void BuildNormalLoadMessages()
        {
        }

        /// <summary>
        /// Returns true with the uploaded groups, or with freshly rebuilt groups when the upload
        /// fails. Returns false with an empty list when there is no F-CPU. The offline group count
        /// is passed to the upload so it knows how many groups to expect.
        /// </summary>
        private bool TryGetRuntimeGroupObjects(out IList<IFailsafeRuntimeGroup> failsafeRtgs)
        {
            ILoadServiceOfflineTargetData offlineTargetData = LoadServiceData.LoadServiceOfflineTargetData;
            if (offlineTargetData.HasFCpu)
            {
                var offlineRuntimeGroups = offlineTargetData.FCpu.FailsafeProgram.Runtimegroups;
                if (!FailsafeOnlineService.TryUploadFailsafeRuntimegroupsFromPlcToOnlineTree(offlineRuntimeGroups.Count(), out failsafeRtgs, AttributesFilter.AllAttributes))
                {
                    // try to rebuild the runtime groups
                    try
                    {
                        // The rebuild order is: clear the online tree, clear the device, create
                        // groups from the offline definitions, then read them back. Reading back
                        // before creating would return no groups.
                        FailsafeOnlineService.DeleteFailsafeRuntimeGroupsFromOnlineTree();
                        FailsafeOnlineService.DeleteFailsafeRuntimeGroupsFromOnlineDevice();
                        FailsafeOnlineService.CreateFailsafeRuntimeGroup(offlineRuntimeGroups);
                        failsafeRtgs = FailsafeOnlineService.GetFailsafeRuntimeGroups().ToList();
                        return true;
                    }
                    catch (FOnlineException ex)
                    {
                        FOnlineOmsAccessException fOMSex = ex as FOnlineOmsAccessException;
                        // A non-OMS FOnlineException, or an OMS one with result -14, gives false,
                        // so the caller skips the group download. An OMS exception with any other
                        // result is rethrown to DownloadFailsafeObjects.
                        if (fOMSex != null && fOMSex.OmsResult != -14)
                        {
                            throw;
                        }
                        return false;
                    }
                }
                return true;
            }
            failsafeRtgs = new List<IFailsafeRuntimeGroup>();
            return false;
        }

        /// <summary>
        /// An uploaded control is registered with the handler and its HWCC values are stored. A
        /// newly created control is returned without that registration.
        /// </summary>
        private IFailsafeControl GetOrCreateFailsafeControl()
        {
            IFailsafeControl failsafeControl;
            if (FailsafeOnlineService.TryUploadFailsafeControlFromPlcToOnlineTree(out failsafeControl, AttributesFilter.AllAttributes))
            {
                m_HwccHandler.SetFailsafeControl(failsafeControl);
                m_HwccHandler.StoreAllRelevantFailsafeControlValues(false);
                return failsafeControl;
            }
            FailsafeOnlineService.CreateFailsafeControl();
            return FailsafeOnlineService.GetFailsafeControl();
        }        

        public override bool PostDownloadCheck()
        {
            // A false result here ends the check before any upload, without a change log entry.
            if (!UpdateOmsSnapshotIfCardReader())
            {
                return false;
            }
            
            IFailsafeControl failsafeControl;
            // When no control can be uploaded, the check is treated as passed: the change log
            // entry is written and true is returned without any FCC comparison.
            if (!FailsafeOnlineService.TryUploadFailsafeControlFromPlcToOnlineTree(out failsafeControl, AttributesFilter.AllAttributes))
            {
                WriteFChangelogEntry();
                return true;
            }
            try
            {
                // A HWCC mismatch only produces a warning and does not affect the result.
                if (m_HwccHandler.GetHWCCActualOnline() != m_HwccHandler.GetHWCCExpectedOnline())
                {
                    HWccHwDiffSwWarningMessage();
                }

                // The FCC config passed in is the one read from the control just uploaded. The
                // change log entry is written only when the identification succeeds.
                if (OnlineFProgramIdentification(failsafeControl.FCCconfig))
                {
                    WriteFChangelogEntry();
                    return true;
                }

                return false;                
            }
            catch (FOnlineException)
            {
                DownloadSafetyObjectErrorMessage();                
                return false;
            }
            finally
            {
                // Disposes the uploaded control on every path, including when an FOnlineException
                // was caught.
                failsafeControl?.Dispose();
            }
        }

        /// <summary>
        /// Copies the offline program settings and signatures into the uploaded or created
        /// control's program info. The order matters because the FCC config and the HWCC expected
        /// value both come from the handler's temporary storage. Without an F-CPU, only the lists
        /// are cleared.
        /// </summary>
        private void FillUpFailsafeControlAttributes(IFailsafeControl failsafeControl)
        {
            IFailsafeProgramInfo onlineFProgram = failsafeControl.FailsafeProgramInfo;
            // Empties the program info's lists before the Add calls below append the offline
            // entries.
            onlineFProgram.ClearLists();
            ILoadServiceOfflineTargetData offlineTargetData = LoadServiceData.LoadServiceOfflineTargetData;
            if (offlineTargetData.HasFCpu)
            {
                IFCpu fCpu = offlineTargetData.FCpu;
                IFProgram fProgram = fCpu.FailsafeProgram;
                // A program without a password stores null rather than an empty array.
                onlineFProgram.FailsafeProgramPassword = fProgram.HasPassword ? fProgram.Password.ToByteArray() : null;
                onlineFProgram.FunctionVersionsIdentifier = fProgram.FunctionVersionIdentification;
                onlineFProgram.LastOfflineCompileTime = fProgram.CompileTime;

                SetCanSimulatePlcSimCommunicationDependingOnSafetySystemVersionID(failsafeControl, fCpu);

                onlineFProgram.HWCCversion = m_HwccHandler.GetLatestHwccVersion();
                onlineFProgram.HWCCexpected = m_HwccHandler.TemporaryHWCCValuesStorage.HWCCExpected;
                onlineFProgram.FCCconfigSwPart = SignatureService.CalculateFccSwPart(fCpu);
                // With FCC config nulling active the control gets 0. Otherwise the value is
                // calculated from the F-CPU and the same HWCC expected value assigned just above.
                failsafeControl.SetFCCconfig(IsFccConfigNullingActive ? 0u : SignatureService.CalculateFccConfigSoftware(fCpu, m_HwccHandler.TemporaryHWCCValuesStorage.HWCCExpected));
                onlineFProgram.HWCCactual = fCpu.HWCCActual;
                IFProgramSettings fProgramSettings = fCpu.FProgramSettings;
                onlineFProgram.IsFChangeLogActive = fProgramSettings.IsFChangeLogActive;
                onlineFProgram.CreationOfDriverIdbWithoutPrefixEnabled = fProgramSettings.CreationOfDriverIdbWithoutPrefixEnabled;
                onlineFProgram.SafetySystemVersion = fProgramSettings.SafetySystemVersion;
                onlineFProgram.LocaldataLength = fProgramSettings.LocaldataLength;
                FillupBlockRangesFor(onlineFProgram, fProgramSettings.BlockRanges);
                onlineFProgram.SafetyModeCanBeDisabled = fProgramSettings.SafetyModeCanBeDisabled;
                onlineFProgram.SafetyModeDeactivationTimeOut = fProgramSettings.SafetyModeDeactivationTimeOut;
                onlineFProgram.BlockNumberAssignmentMode = fProgramSettings.BlockNumberAssignmentMode;
                onlineFProgram.ConsistentUploadEnabled = fProgramSettings.ConsistentUploadEnabled;
                onlineFProgram.VariableCommunicationEnabled = fProgramSettings.VariableCommunicationEnabled;
                onlineFProgram.OverallSystemSignature = offlineTargetData.FCpu.FailsafeProgram.OverallSystemSignature;
                onlineFProgram.FunctionalHardwareSignatureActual = fCpu.FunctionalHardwareSignatureActual;
                onlineFProgram.SafetyHardwareSignatureActual = fCpu.SystemHardwareSignatureActual;

                failsafeControl.SetOverallSignature(SignatureService.CalculateOverallSignature(fCpu, true));
                // The IFR hash is the four bytes of the control object's GetHashCode result, in
                // the machine's byte order.
                failsafeControl.SetFailsafeControlFailsafeIfrHash(BitConverter.GetBytes(failsafeControl.GetHashCode()));

                // Each offline runtime group adds exactly one cycle time and one safety-mode block
                // info, so both lists follow the groups' enumeration order.
                foreach (IFRuntimegroup runtimeGroup in fProgram.Runtimegroups)
                {
                    onlineFProgram.MaxRtgCycleTimes.Add(runtimeGroup.MaximumCycletime);
                    CreateSafetyModeBlockInfo(runtimeGroup, onlineFProgram);
                }

                FillUpChannelDriverInfosFor(onlineFProgram, fCpu);

                // Version elements, correction-DB links, always-copy links and F-communications
                // are filled only when consistent upload is enabled for the offline target.
                if ( offlineTargetData.ConsistentUploadEnabled )
                {
                    foreach ( var fVersionElement in fProgram.GetFailsafeVersionElements() )
                    {
                        onlineFProgram.OnlineFailsafeVersions.Add( new OnlineFailsafeVersion( fVersionElement.Item1, fVersionElement.Item2,fVersionElement.Item3, fVersionElement.Item4 ) );
                    }
                    FillUpFromCodedToCorrectionDbRelations( onlineFProgram, fCpu );
                    FillUpFromCodedToPlainAlwaysCopyRelations(onlineFProgram, fCpu);
                    FillUpFCommunicationsFor( onlineFProgram, fCpu );
                }
            }
        }              

        /// <summary>
        /// Builds one entry per runtime group. The instance DB number comes from the CtrlSm
        /// instance when there is one, otherwise from the system AckOp instance. With neither,
        /// IDbNumber keeps the value the SafetyModeBlockInfo constructor gives it.
        /// </summary>
        private static void CreateSafetyModeBlockInfo(IFRuntimegroup fRuntimegroup, IFailsafeProgramInfo onlineFProgram)
        {
            ISafetyModeBlockInfo onlineFAckOpInfo = new SafetyModeBlockInfo();
            onlineFAckOpInfo.AckId = (uint)fRuntimegroup.SysAckOpAckId;
            if (fRuntimegroup.FrameLogicBlocks.HasCtrlSmInstance)
            {
                onlineFAckOpInfo.IDbNumber = fRuntimegroup.FrameLogicBlocks.CtrlSmInstance.BlockNumber;
            }
            else if (fRuntimegroup.FrameLogicBlocks.HasSystemAckOpInstance)
            {
                onlineFAckOpInfo.IDbNumber = fRuntimegroup.FrameLogicBlocks.SystemAckOpInstance.BlockNumber;
            }
            onlineFProgram.SystemAckOpInfos.Add(onlineFAckOpInfo);
        }        

        /// <summary>
        /// Adds one driver info per cover channel of every F-module, in module and channel order.
        /// Module-level data such as the logical address and the in and out range bounds is
        /// repeated on each channel's entry.
        /// </summary>
        private static void FillUpChannelDriverInfosFor(IFailsafeProgramInfo onlineFProgram, IFCpu fCpu)
        {
            IEnumerable<ICoverModule> fCoverModules = fCpu.FModules.Select(t => t.GetDriverConceptModule<ICoverModule>());
            foreach (ICoverModule fCoverModule in fCoverModules)
            {
                IFModule fModule = fCoverModule.Module;
                bool hasQualifiers = fModule.HasQualifiers;
                IFModuleInformation moduleInfo = fModule.ModuleInformation;
                foreach (ICoverChannel channel in fCoverModule.Channels)
                {
                    IFChannelCore fChannel = channel.Channel;
                    bool isInput = fChannel.IsInput;
                    // The channel's bit address is split into byte and bit. For example, bit start
                    // 16 with length 8 and 8 subchannels gives start byte 2 and bit 0, and end
                    // byte 2 + 1 - 1 = 2 with end bit 0 + 7 = 7.
                    int startByteAdress = (int)fChannel.BitStartAddress / 8;
                    int startBitAdress = (int)fChannel.BitStartAddress % 8;
                    uint bitLength = fChannel.BitLength;
                    int endByteAdress = startByteAdress + (int)(bitLength / 8) - 1;
                    // With up to 8 subchannels the end bit is the offset of the last bit, (length
                    // - 1) % 8. With more subchannels it is length % 8, so a 16-bit channel
                    // starting at bit 0 gets end bit 0.
                    int endBitAdress = startBitAdress + (int) ((fChannel.SubChannelCount <= 8) ? (bitLength - 1) % 8 : bitLength % 8);

                    IIoChannelDriverInfo channelInfo = new KnowHowIoChannelDriverInfo();
                    channelInfo.ChannelNumber = fChannel.ChannelNumber;
                    channelInfo.NumberOfCorrespondingCoverDriverInstanceBlock = channel.CoverInstance.Block.BlockNumber;
                    channelInfo.RangeOfDriver = isInput ? OperandRange.StartIn : OperandRange.StartOut;
                    channelInfo.DataTypeOfChannel = fChannel.DataType;
                    channelInfo.ChannelStartAddressByte = startByteAdress;
                    channelInfo.ChannelStartAddressBit = startBitAdress;
                    channelInfo.ChannelEndAddressByte = endByteAdress;
                    channelInfo.ChannelEndAddressBit = endBitAdress;
                    channelInfo.LogicalAddressOfModule = moduleInfo.LogicalAdr;
                    IFModuleAddressLogic addressLogic = fModule.AddressLogic;
                    channelInfo.StartAddressOfModuleInRangeByte = addressLogic.GetStartAddress(OperandRange.StartIn).ByteAdr;
                    channelInfo.EndAddressOfModuleInRangeByte = addressLogic.GetEndAddress(OperandRange.StartIn).ByteAdr;
                    channelInfo.StartAddressOfModuleOutRangeByte = addressLogic.GetStartAddress(OperandRange.StartOut).ByteAdr;
                    channelInfo.EndAddressOfModuleOutRangeByte = addressLogic.GetEndAddress(OperandRange.StartOut).ByteAdr;

                    // A module without qualifiers marks the channel's qualifier start as -1.
                    if (hasQualifiers)
                    {
                        channelInfo.QualifierBitStartAddress = (int)fChannel.QualifierBitStartAddress;
                    }
                    else
                    {
                        channelInfo.QualifierBitStartAddress = -1;
                    }
                    channelInfo.CountOfSubchannels = fChannel.SubChannelCount;
                    // One character per subchannel in index order: '1' when activated, '0'
                    // otherwise. For example, 4 subchannels with 0 and 2 active give "1010". No
                    // subchannels give an empty mask.
                    string channelMask = "";
                    for (uint i = 0; i < fChannel.SubChannelCount; i++)
                    {
                        if (fChannel.SubChannelIsActivated(i))
                        {
                            channelMask += "1";
                        }
                        else
                        {
                            channelMask += "0";
                        }
                    }
                    channelInfo.IsActiveChannelMask = channelMask.ToCharArray();
                    // The qualifier count is always set to the subchannel count, even when the
                    // module has no qualifiers.
                    channelInfo.QualifierCount = (int)fChannel.SubChannelCount;

                    onlineFProgram.FChannelDriverInfos.Add(channelInfo);
                }                
            }
        }

        /// <summary>
        /// Every block that is an IFCodeBlock and has a global context correction block adds a
        /// never-copy link from its Rid to the correction block's Rid. All other blocks are
        /// skipped.
        /// </summary>
        private void FillUpFromCodedToCorrectionDbRelations(IFailsafeProgramInfo onlineFProgram, IFCpu fCpu)
        {
            foreach (IFBlock fBlock in fCpu.FailsafeProgram.GetAllFBlocks())
            {
                IFCodeBlock codedBlock;
                if (TryGetCodeBlock(fBlock, out codedBlock) && codedBlock.HasGlobalContextCorrectionBlock)
                {
                    onlineFProgram.FromCodedToCorrectionElementsNeverCopy.Add(new RidLinkElement(codedBlock.Rid, codedBlock.GlobalContextCorrectionBlock.Rid));
                }
            }
        }

        /// <summary>
        /// Blocks whose extension is an IFCodedBlock and whose plain-coded logic reports an
        /// always-copy link add a link from the coded block's Rid to its plain block's Rid.
        /// </summary>
        private void FillUpFromCodedToPlainAlwaysCopyRelations(IFailsafeProgramInfo onlineFProgram, IFCpu fCpu)
        {
            foreach (IFBlock fBlock in fCpu.FailsafeProgram.GetAllFBlocks())
            {
                IFCodedBlock codedBlock;
                if (TryGetBlockExtension(fBlock, out codedBlock) && m_PlainCodedLinkLogic.HasAlwaysCopyLinkToPlainBlock(fBlock))
                {
                    onlineFProgram.FromCodedToPlainAlwaysCopy.Add(new RidLinkElement(codedBlock.FBlock.Rid, codedBlock.PlainBlock.FBlock.Rid));
                }
            }
        }

        /// <summary>
        /// Adds one entry per F-communication of the CPU, carrying its name, timeout, GUID,
        /// direction and the Rid of its instance block.
        /// </summary>
        private void FillUpFCommunicationsFor(IFailsafeProgramInfo onlineFProgram, IFCpu fCpu)
        {
            foreach (IFCommunication fCommunication in fCpu.FCommunications)
            {
                onlineFProgram.FCommunications.Add(new FCommunicationInfo(fCommunication.CommunicationName, fCommunication.Timeout, fCommunication.CommunicationGuid, fCommunication.Direction, fCommunication.Instance.FBlock.Rid));
            }
        }

        /// <summary>
        /// Returns the block's extension cast to T when it is of that type. Otherwise it returns
        /// default(T) with false.
        /// </summary>
        private bool TryGetBlockExtension<T>(IFBlock fBlock, out T block) where T : IFBlockExtension
        {       
            block = default(T);
            IFBlockExtension blockExtension = fBlock.FBlockExtension;
            if (blockExtension is T)
            {
                T blockWithExtension = (T)blockExtension;
                block = blockWithExtension;
            }
            return block != null;
        }

        private bool TryGetCodeBlock(IFBlock fBlock, out IFCodeBlock codedBlock)
        {
            codedBlock = fBlock as IFCodeBlock;
            return codedBlock != null;
        }

        /// <summary>
        /// Copies the lower and upper bounds of the DB, FB and FC number ranges unchanged into the
        /// program info.
        /// </summary>
        private void FillupBlockRangesFor(IFailsafeProgramInfo onlineFProgram, IFProgramBlockRanges fProgramBlockRanges)
        {
            BlockRange dbBlockRange = fProgramBlockRanges.DataBlocks;
            BlockRange fbBlockRange = fProgramBlockRanges.FunctionBlocks;
            BlockRange fcBlockRange = fProgramBlockRanges.Functions;

            onlineFProgram.NumberRangeMaxDB = dbBlockRange.UpperBound;
            onlineFProgram.NumberRangeMaxFB = fbBlockRange.UpperBound;
            onlineFProgram.NumberRangeMaxFC = fcBlockRange.UpperBound;

            onlineFProgram.NumberRangeMinDB = dbBlockRange.LowerBound;
            onlineFProgram.NumberRangeMinFB = fbBlockRange.LowerBound;
            onlineFProgram.NumberRangeMinFC = fcBlockRange.LowerBound;
        }

        /// <summary>
        /// Online and offline groups are paired by position, so the count check must run first.
        /// Each online group takes its attributes from the offline group at the same index, which
        /// works only if both sequences enumerate in matching order.
        /// </summary>
        private void FillUpFailsafeRuntimegroupAttributes(IEnumerable<IFailsafeRuntimeGroup> onlineRtgs, IEnumerable<IFRuntimegroup> offlineRtgs)
        {
            if (onlineRtgs.Count() != offlineRtgs.Count())
            {
                throw new FOnlineConnectionException("number of runtimegroups offline and online do not match");
            }

            using (IEnumerator<IFRuntimegroup> offlineRtgEnumerator = offlineRtgs.GetEnumerator())
            {
                foreach (IFailsafeRuntimeGroup onlineRtg in onlineRtgs)
                {
                    // MoveNext is not checked here because the count comparison above guarantees
                    // an offline element for each online group.
                    offlineRtgEnumerator.MoveNext();
                    onlineRtg.SetAttributes(offlineRtgEnumerator.Current);
                }
            }
        }

        /// <summary>
        /// With the check disabled, it succeeds without reading anything from the device. Otherwise
        /// both the FCC config and the system info DB checksum must match, and the first mismatch
        /// reports its two values and returns false.
        /// </summary>
        private bool OnlineFProgramIdentification(uint offlineFccConfig)
        {
            if (IsDisableFccCheckAfterDownload)
            {
                return true;
            }

            uint onlineFccConfig = FailsafeOnlineService.GetFccConfig(false);
            if (offlineFccConfig != onlineFccConfig)
            {
                FccConfigNotEqualMessage(offlineFccConfig, onlineFccConfig);
                return false;
            }

            IFBlock systemInfoDb = LoadServiceData.LoadServiceOfflineTargetData.FCpu.FailsafeProgram.ControlBlocks.FSystemInfoDb.FBlock;
            uint offlineCrc = systemInfoDb.BlockCrc.Crc;

            IFOnlineBlock systemInfoDbOnline = FailsafeOnlineService.GetOnlineBlock(systemInfoDb.BlockType, systemInfoDb.BlockNumber, AttributesFilter.CheckSum);           

            if (systemInfoDbOnline == null || offlineCrc != systemInfoDbOnline.CheckSum)
            {
                // A missing online block is reported with 0 as its online value. The CRC mismatch
                // reuses the FCC-config mismatch message.
                FccConfigNotEqualMessage(offlineCrc, systemInfoDbOnline?.CheckSum ?? 0);
                return false;
            }
            FccConfigCheckEqualMessage();
            return true;
        }
         
        /// <summary>
        /// Emits the HWCC hardware/software difference both as a load message naming the offline
        /// target and as a feedback log entry under the parent message cell.
        /// </summary>
        private void HWccHwDiffSwWarningMessage()
        {
            LoadMessageGenerator.GenerateSpecialMessage(LoadServiceData.LoadConnection.OnlineTarget, GetLoadMessageCategoryLine(LoadServiceData, LoadMessageChecker, "SubCategoryHwccId", "DownloadHwccCategory"), "DiffHwSwHwcc", new string[] { LoadServiceData.LoadConnection.OfflineTargetName });
            LoadServiceData.MessagePathFactory.FeedbackContext.Log("FeedbackFLoadService", "S7FLS_WARN_HWCC_HW_SW_DIFF",
                DisplayStrategy.DisplayInProgressNode | DisplayStrategy.DisplayResultNode, null, null, ParentMessageCell);
        }

        private void FccConfigCheckEqualMessage()
        {
            LoadMessageGenerator.GenerateSpecialMessage(LoadServiceData.LoadConnection.OnlineTarget, CrcComparisonCategory, "FCCconfigEqual");
            LoadServiceData.MessagePathFactory.FeedbackContext.Log("FeedbackFLoadService", "S7FLS_SUC_FCCCONFIG_CHECK",
                DisplayStrategy.DisplayInProgressNode | DisplayStrategy.DisplayResultNode, null, null, ParentMessageCell);
        }

        /// <summary>
        /// Both values are formatted as uppercase hex without a prefix, for example 255 becomes
        /// "FF". The same strings feed the load message and the feedback log.
        /// </summary>
        private void FccConfigNotEqualMessage(uint offlineCrc, uint onlineCrc)
        {
            string[] crcValues = { $"{offlineCrc:X}", $"{onlineCrc:X}" };
            LoadMessageGenerator.GenerateSpecialMessage(LoadServiceData.LoadConnection.OnlineTarget, CrcComparisonCategory, "FCCconfigNotEqual", crcValues);
            // The comparison category is expanded so the failed check is visible in the message
            // tree.
            CrcComparisonCategory.Expanded = true;
            var parameters = new MessageCellParameters(null, crcValues);
            LoadServiceData.MessagePathFactory.FeedbackContext.Log("FeedbackFLoadService", "S7FLS_ERR_FCCCONFIG_CHECK_FAILED",
                DisplayStrategy.DisplayInProgressNode | DisplayStrategy.DisplayResultNode, parameters, null, ParentMessageCell);
        }

        private ushort GetCanSimulatePlcSimCommunicationAttributeValue(IFCpu fCpu)
        {
            // A listed safety system version such as "V2.0" yields 0. Any other version yields
            // CanSimulatePlcSimValue as a ushort.
            return Convert.ToUInt16(s_PlcSimCommunicationUnsupportedSSVs.Contains(fCpu.FProgramSettings.SafetySystemVersion) ? 0 : CanSimulatePlcSimValue);
        }

        private void SetCanSimulatePlcSimCommunicationDependingOnSafetySystemVersionID(IFailsafeControl failsafeControl, IFCpu fCpu)
        {
            // The attribute is only assigned for supported PLC types. For others the control keeps
            // whatever value it already had.
            if (CanSimulatePlcSimCommunication(fCpu.TypeInformation))
            {
                failsafeControl.CanSimulatePlcSimCommunicationValue = GetCanSimulatePlcSimCommunicationAttributeValue(fCpu);
            }
        }

        private static bool CanSimulatePlcSimCommunication(ITypeInformation typeInformation)
        {
            switch (typeInformation.PlcType)
            {
                case PlcScope.WELRATOR_S7_1200:
                    // Strictly greater than 4.2, so firmware 4.2 itself returns false while 4.2.1
                    // or 4.3 returns true. The two other listed scopes always qualify, and every
                    // unlisted scope returns false.
                    return typeInformation.FirmwareVersion > new Version(4, 2);
                case PlcScope.WELRATOR_S7_1500:
                case PlcScope.WELRATOR_S7_1500_SW:
                    return true;
                default:
                    return false;
            }
        }
    }
}
