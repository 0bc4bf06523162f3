/*
 * Converts an IFailsafeProgramInfo to and from its protobuf form,
 * FailsafeProgramInfoSerializableV14, by copying scalars and rebuilding every nested list item by
 * item. Writing starts from an object supplied by the injected creator and copies the base fields
 * unconditionally. It then runs four version-grouped helpers, each of which adds its newer fields
 * only when consistentUploadEnabled is true. Reading builds a new FailsafeProgramInfo, copies the
 * same base fields and runs the four matching Read helpers with no flag, so fields that were never
 * written come back as whatever the deserialized object holds for them. The persistence serializer
 * is passed through to DataConverterBase.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Tia.KnowHow;
using Siemens.Welrator.Safety.Tia.OnlineService.Blocks.Attributes;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;

/// <summary>
/// The generic arguments bind the base class to IFailsafeProgramInfo as the business type and
/// FailsafeProgramInfoSerializableV14 as the stored type.
/// </summary>
internal class ProgramInfoConverter : DataConverterBase<IFailsafeProgramInfo, FailsafeProgramInfoSerializableV14>
{
    /// <summary>
    /// Supplies the target object for each write. The write path only appends to the object's
    /// lists, so they must already exist, as the parameterless constructor of
    /// FailsafeProgramInfoSerializableV14 ensures.
    /// </summary>
    private readonly Func<FailsafeProgramInfoSerializableV14> m_SerializableCreator;

    public ProgramInfoConverter(Func<FailsafeProgramInfoSerializableV14> serializableCreator,
        IOnlinePersistanceSerializer<FailsafeProgramInfoSerializableV14> persistanceSerializer) : base(
        persistanceSerializer)
    {
        m_SerializableCreator = serializableCreator;
    }

    /// <summary>
    /// Builds the stored form. Number ranges, signatures, HWCC values, channel driver infos,
    /// password, cycle times, acknowledgement infos and IsFChangeLogActive are always written. The
    /// V14 SP1, V15, V15 SP1 and V17 groups are written only when consistentUploadEnabled is true;
    /// otherwise they keep the creator's values.
    /// </summary>
    protected override FailsafeProgramInfoSerializableV14 ConvertToSerializableObject(IFailsafeProgramInfo programInfo,
        bool consistentUploadEnabled)
    {
        // Rejecting null here makes a missing argument fail with its parameter name before any
        // field is touched.
        if (programInfo == null)
        {
            throw new ArgumentNullException(nameof(programInfo));
        }

        // Collections below are extended with Add, not replaced, so each one ends up holding
        // whatever the creator put in it followed by the copied entries.
        var serializable = m_SerializableCreator();

        serializable.SafetySystemVersion = programInfo.SafetySystemVersion;
        serializable.BlockNumberAssignmentMode = programInfo.BlockNumberAssignmentMode;

        serializable.FCCconfigSwPart = programInfo.FCCconfigSwPart;
        // Each channel driver info is copied field by field into a new
        // IoChannelDriverInfoSerializableV14 and appended in source order. An empty source list
        // leaves FChannelDriverInfos empty.
        foreach (var ioChannelDriversInfo in programInfo.FChannelDriverInfos)
        {
            var newIoChannelDriverInfoSerializable = new IoChannelDriverInfoSerializableV14();

            newIoChannelDriverInfoSerializable.LogicalAddressOfModule = ioChannelDriversInfo.LogicalAddressOfModule;
            newIoChannelDriverInfoSerializable.NumberOfCorrespondingCoverDriverInstanceBlock =
                ioChannelDriversInfo.NumberOfCorrespondingCoverDriverInstanceBlock;
            newIoChannelDriverInfoSerializable.RangeOfDriver = ioChannelDriversInfo.RangeOfDriver;
            newIoChannelDriverInfoSerializable.DataTypeOfChannel = ioChannelDriversInfo.DataTypeOfChannel;
            newIoChannelDriverInfoSerializable.CountOfSubchannels = ioChannelDriversInfo.CountOfSubchannels;
            newIoChannelDriverInfoSerializable.ChannelStartAddressByte =
                ioChannelDriversInfo.ChannelStartAddressByte;
            newIoChannelDriverInfoSerializable.ChannelStartAddressBit = ioChannelDriversInfo.ChannelStartAddressBit;
            newIoChannelDriverInfoSerializable.ChannelEndAddressBit = ioChannelDriversInfo.ChannelEndAddressBit;
            newIoChannelDriverInfoSerializable.ChannelEndAddressByte = ioChannelDriversInfo.ChannelEndAddressByte;
            newIoChannelDriverInfoSerializable.StartAddressOfModuleInRangeByte =
                ioChannelDriversInfo.StartAddressOfModuleInRangeByte;
            newIoChannelDriverInfoSerializable.EndAddressOfModuleInRangeByte =
                ioChannelDriversInfo.EndAddressOfModuleInRangeByte;
            newIoChannelDriverInfoSerializable.StartAddressOfModuleOutRangeByte =
                ioChannelDriversInfo.StartAddressOfModuleOutRangeByte;
            newIoChannelDriverInfoSerializable.EndAddressOfModuleOutRangeByte =
                ioChannelDriversInfo.EndAddressOfModuleOutRangeByte;
            newIoChannelDriverInfoSerializable.QualifierBitStartAddress =
                ioChannelDriversInfo.QualifierBitStartAddress;
            newIoChannelDriverInfoSerializable.QualifierCount = ioChannelDriversInfo.QualifierCount;
            // ToArray gives the written object its own array, so later changes to the source mask
            // do not reach it.
            newIoChannelDriverInfoSerializable.IsActiveChannelMask =
                ioChannelDriversInfo.IsActiveChannelMask.ToArray();
            newIoChannelDriverInfoSerializable.ChannelNumber = ioChannelDriversInfo.ChannelNumber;

            serializable.FChannelDriverInfos.Add(newIoChannelDriverInfoSerializable);
        }

        // A null password is skipped and leaves the stored list empty. On reading, that empty list
        // becomes an empty array, so a null password round-trips as an empty one.
        if (programInfo.FailsafeProgramPassword != null)
        {
            foreach (var passwordByte in programInfo.FailsafeProgramPassword)
            {
                serializable.FailsafeProgramPassword.Add(passwordByte);
            }
        }

        serializable.LocaldataLength = programInfo.LocaldataLength;
        // Cycle times are appended one by one in source order.
        foreach (var maxRtgCycleTime in programInfo.MaxRtgCycleTimes)
        {
            serializable.MaxRtgCycleTimes.Add(maxRtgCycleTime);
        }

        serializable.NumberRangeMaxDB = programInfo.NumberRangeMaxDB;
        serializable.NumberRangeMaxFB = programInfo.NumberRangeMaxFB;
        serializable.NumberRangeMaxFC = programInfo.NumberRangeMaxFC;
        serializable.NumberRangeMinDB = programInfo.NumberRangeMinDB;
        serializable.NumberRangeMinFB = programInfo.NumberRangeMinFB;
        serializable.NumberRangeMinFC = programInfo.NumberRangeMinFC;

        serializable.OverallSystemSignature = programInfo.OverallSystemSignature;
        serializable.FunctionalHardwareSignatureActual = programInfo.FunctionalHardwareSignatureActual;
        serializable.SafetyHardwareSignatureActual = programInfo.SafetyHardwareSignatureActual;

        // This field is written unconditionally but read back in ReadV14Sp1FeatureSpecificValues.
        // Because that read helper also runs unconditionally, the value survives a round trip even
        // with consistent upload disabled.
        serializable.IsFChangeLogActive = programInfo.IsFChangeLogActive;

        serializable.HWCCactual = programInfo.HWCCactual;
        serializable.HWCCexpected = programInfo.HWCCexpected;
        serializable.HWCCversion = programInfo.HWCCversion;

        serializable.SafetyModeCanBeDisabled = programInfo.SafetyModeCanBeDisabled;
        // Each acknowledgement info is reduced to a new AckOpInfoSerializableV14 that holds only
        // its AckId and IDbNumber.
        foreach (var systemAckOpInfo in programInfo.SystemAckOpInfos)
        {
            var newAckOpInfoSerializable = new AckOpInfoSerializableV14
            {
                AckId = systemAckOpInfo.AckId,
                IDbNumber = systemAckOpInfo.IDbNumber
            };

            serializable.SystemAckOpInfos.Add(newAckOpInfoSerializable);
        }

        // The four helpers set disjoint properties, and each checks consistentUploadEnabled
        // itself. With the flag false none of them writes anything, so for example
        // FunctionVersionsIdentifier keeps the creator's value and FailsafeVersions gains no
        // entries.
        WriteV14Sp1FeatureSpecificValues(serializable, programInfo, consistentUploadEnabled);
        WriteV15FeatureSpecificValues(serializable, programInfo, consistentUploadEnabled);
        WriteV15Sp1FeatureSpecificValues(serializable, programInfo, consistentUploadEnabled);
        WriteV17FeatureSpecificValues(serializable, programInfo, consistentUploadEnabled);
        return serializable;
    }

    /// <summary>
    /// Adds the consistent-upload group: the flag, the function versions identifier, the last
    /// offline compile time, the online fail-safe versions and both RID link lists. The stored
    /// ConsistentUploadEnabled takes programInfo's value, not this parameter; the parameter only
    /// decides whether anything is copied at all.
    /// </summary>
    private void WriteV14Sp1FeatureSpecificValues(FailsafeProgramInfoSerializableV14 serializable,
        IFailsafeProgramInfo programInfo, bool consistentUploadEnabled)
    {
        if (consistentUploadEnabled)
        {
            serializable.ConsistentUploadEnabled = programInfo.ConsistentUploadEnabled;
            serializable.FunctionVersionsIdentifier = programInfo.FunctionVersionsIdentifier;
            serializable.LastOfflineCompileTime = programInfo.LastOfflineCompileTime;

            // Each online fail-safe version is flattened to Name, Id, Type and Description, with
            // the business property ID mapped to Id.
            foreach (var failsafeVersion in programInfo.OnlineFailsafeVersions)
            {
                var newFailsafeVersionSerializable = new FailsafeVersionSerializableV14
                {
                    Name = failsafeVersion.Name,
                    Id = failsafeVersion.ID,
                    Type = failsafeVersion.Type,
                    Description = failsafeVersion.Description,
                };
                serializable.FailsafeVersions.Add(newFailsafeVersionSerializable);
            }

            // RID links are copied as source/target pairs into new RidLinkSerializableV14 objects,
            // keeping source order; the next loop does the same for the second list.
            foreach (var ridLink in programInfo.FromCodedToCorrectionElementsNeverCopy)
            {
                var newRidLinkSerializable = new RidLinkSerializableV14 { SourceRid = ridLink.SourceRid, TargetRid = ridLink.TargetRid };
                serializable.FromCodedToCorrectionElementsNeverCopy.Add(newRidLinkSerializable);
            }

            foreach (var ridLink in programInfo.FromCodedToPlainAlwaysCopy)
            {
                var newRidLinkSerializable = new RidLinkSerializableV14 { SourceRid = ridLink.SourceRid, TargetRid = ridLink.TargetRid };
                serializable.FromCodedToPlainAlwaysCopy.Add(newRidLinkSerializable);
            }
        }
    }

    /// <summary>
    /// Copies CreationOfDriverIdbWithoutPrefixEnabled only when consistent upload is enabled;
    /// otherwise the creator's value stays.
    /// </summary>
    private void WriteV15FeatureSpecificValues(FailsafeProgramInfoSerializableV14 serializable,
        IFailsafeProgramInfo programInfo, bool consistentUploadEnabled)
    {
        if (consistentUploadEnabled)
        {
            serializable.CreationOfDriverIdbWithoutPrefixEnabled = programInfo.CreationOfDriverIdbWithoutPrefixEnabled;
        }
    }

    /// <summary>
    /// Copies VariableCommunicationEnabled and appends one FCommunicationSerializableV15 per entry
    /// in FCommunications, both only when consistent upload is enabled.
    /// </summary>
    private void WriteV15Sp1FeatureSpecificValues(FailsafeProgramInfoSerializableV14 serializable,
        IFailsafeProgramInfo programInfo, bool consistentUploadEnabled)
    {
        if (consistentUploadEnabled)
        {
            serializable.VariableCommunicationEnabled = programInfo.VariableCommunicationEnabled;

            foreach (var fCom in programInfo.FCommunications)
            {
                // The Guid is stored through Guid.ToString, whose default hyphenated 36-character
                // form is accepted by Guid.Parse in ReadV15Sp1FeatureSpecificValues, so the same
                // Guid comes back.
                var comInfoSerializable = new FCommunicationSerializableV15(
                    fCom.CommunicationName,
                    fCom.Timeout,
                    fCom.CommunicationGuid.ToString(),
                    fCom.Direction,
                    fCom.RidOfAssociatedIdb);

                serializable.FCommunications.Add(comInfoSerializable);
            }
        }
    }

    /// <summary>
    /// Copies SafetyModeDeactivationTimeOut only when consistent upload is enabled.
    /// </summary>
    private void WriteV17FeatureSpecificValues(FailsafeProgramInfoSerializableV14 serializable,
        IFailsafeProgramInfo programInfo, bool consistentUploadEnabled)
    {
        if (consistentUploadEnabled)
        {
            serializable.SafetyModeDeactivationTimeOut = programInfo.SafetyModeDeactivationTimeOut;
        }
    }

    /// <summary>
    /// Rebuilds the business object from the stored form, mirroring ConvertToSerializableObject
    /// field by field. It then applies all four Read helpers without any flag, so data written with
    /// consistent upload disabled reads back whatever the stored object holds for those fields.
    /// </summary>
    protected override IFailsafeProgramInfo OnConvertToBlObject(
        FailsafeProgramInfoSerializableV14 serializable)
    {
        if (serializable == null)
        {
            throw new ArgumentNullException(nameof(serializable));
        }

        // A new object is created on every call. Its collections, such as FChannelDriverInfos,
        // receive the stored entries below through Add.
        IFailsafeProgramInfo programInfo = new FailsafeProgramInfo();

        programInfo.SafetySystemVersion = serializable.SafetySystemVersion;
        programInfo.BlockNumberAssignmentMode = serializable.BlockNumberAssignmentMode;

        programInfo.FCCconfigSwPart = serializable.FCCconfigSwPart;
        foreach (var newIoChannelDriverInfoSerializable in serializable.FChannelDriverInfos)
        {
            IIoChannelDriverInfo ioChannelDriversInfo = new IoChannelDriverInfo();

            ioChannelDriversInfo.LogicalAddressOfModule = newIoChannelDriverInfoSerializable.LogicalAddressOfModule;
            ioChannelDriversInfo.NumberOfCorrespondingCoverDriverInstanceBlock =
                newIoChannelDriverInfoSerializable.NumberOfCorrespondingCoverDriverInstanceBlock;
            ioChannelDriversInfo.RangeOfDriver = newIoChannelDriverInfoSerializable.RangeOfDriver;
            ioChannelDriversInfo.DataTypeOfChannel = newIoChannelDriverInfoSerializable.DataTypeOfChannel;
            ioChannelDriversInfo.CountOfSubchannels = newIoChannelDriverInfoSerializable.CountOfSubchannels;
            ioChannelDriversInfo.ChannelStartAddressByte = newIoChannelDriverInfoSerializable.ChannelStartAddressByte;
            ioChannelDriversInfo.ChannelStartAddressBit = newIoChannelDriverInfoSerializable.ChannelStartAddressBit;
            ioChannelDriversInfo.ChannelEndAddressBit = newIoChannelDriverInfoSerializable.ChannelEndAddressBit;
            ioChannelDriversInfo.ChannelEndAddressByte = newIoChannelDriverInfoSerializable.ChannelEndAddressByte;
            ioChannelDriversInfo.StartAddressOfModuleInRangeByte =
                newIoChannelDriverInfoSerializable.StartAddressOfModuleInRangeByte;
            ioChannelDriversInfo.EndAddressOfModuleInRangeByte =
                newIoChannelDriverInfoSerializable.EndAddressOfModuleInRangeByte;
            ioChannelDriversInfo.StartAddressOfModuleOutRangeByte =
                newIoChannelDriverInfoSerializable.StartAddressOfModuleOutRangeByte;
            ioChannelDriversInfo.EndAddressOfModuleOutRangeByte =
                newIoChannelDriverInfoSerializable.EndAddressOfModuleOutRangeByte;
            ioChannelDriversInfo.QualifierBitStartAddress =
                newIoChannelDriverInfoSerializable.QualifierBitStartAddress;
            ioChannelDriversInfo.QualifierCount = newIoChannelDriverInfoSerializable.QualifierCount;
            // ToArray copies the mask, so the business object does not share an array with the
            // stored object.
            ioChannelDriversInfo.IsActiveChannelMask =
                newIoChannelDriverInfoSerializable.IsActiveChannelMask.ToArray();
            ioChannelDriversInfo.ChannelNumber = newIoChannelDriverInfoSerializable.ChannelNumber;

            programInfo.FChannelDriverInfos.Add(ioChannelDriversInfo);
        }

        // An empty stored list becomes an empty array here.
        programInfo.FailsafeProgramPassword = serializable.FailsafeProgramPassword.ToArray();

        programInfo.LocaldataLength = serializable.LocaldataLength;
        // ToList is used to reach List<T>.ForEach, which appends each stored cycle time in order.
        serializable.MaxRtgCycleTimes.ToList().ForEach(t => programInfo.MaxRtgCycleTimes.Add(t));

        programInfo.NumberRangeMaxDB = serializable.NumberRangeMaxDB;
        programInfo.NumberRangeMaxFB = serializable.NumberRangeMaxFB;
        programInfo.NumberRangeMaxFC = serializable.NumberRangeMaxFC;
        programInfo.NumberRangeMinDB = serializable.NumberRangeMinDB;
        programInfo.NumberRangeMinFB = serializable.NumberRangeMinFB;
        programInfo.NumberRangeMinFC = serializable.NumberRangeMinFC;

        programInfo.OverallSystemSignature = serializable.OverallSystemSignature;
        programInfo.FunctionalHardwareSignatureActual = serializable.FunctionalHardwareSignatureActual;
        programInfo.SafetyHardwareSignatureActual = serializable.SafetyHardwareSignatureActual;

        programInfo.HWCCactual = serializable.HWCCactual;
        programInfo.HWCCexpected = serializable.HWCCexpected;
        programInfo.HWCCversion = serializable.HWCCversion;

        programInfo.SafetyModeCanBeDisabled = serializable.SafetyModeCanBeDisabled;
        // Each stored acknowledgement info becomes a new SafetyModeBlockInfo carrying the same
        // AckId and IDbNumber.
        foreach (var ackOp in serializable.SystemAckOpInfos)
        {
            ISafetyModeBlockInfo systemAckOpInfo = new SafetyModeBlockInfo { AckId = ackOp.AckId, IDbNumber = ackOp.IDbNumber };
            programInfo.SystemAckOpInfos.Add(systemAckOpInfo);
        }

        // No consistentUploadEnabled check applies here. For example, if the data was written with
        // the flag false and the stored object starts with empty lists, ConsistentUploadEnabled
        // reads back false and OnlineFailsafeVersions gains no entries.
        ReadV14Sp1FeatureSpecificValues(programInfo, serializable);
        ReadV15FeatureSpecificValues(programInfo, serializable);
        ReadV15Sp1FeatureSpecificValues(programInfo, serializable);
        ReadV17FeatureSpecificValues(programInfo, serializable);
        return programInfo;
    }

    /// <summary>
    /// Restores the V14 SP1 group together with IsFChangeLogActive, which the writer stores
    /// alongside the base fields rather than inside its V14 SP1 helper.
    /// </summary>
    private void ReadV14Sp1FeatureSpecificValues(IFailsafeProgramInfo programInfo, FailsafeProgramInfoSerializableV14 serializable)
    {
        programInfo.ConsistentUploadEnabled = serializable.ConsistentUploadEnabled;
        programInfo.FunctionVersionsIdentifier = serializable.FunctionVersionsIdentifier;
        programInfo.LastOfflineCompileTime = serializable.LastOfflineCompileTime;

        programInfo.IsFChangeLogActive = serializable.IsFChangeLogActive;

        foreach (var failsafeVersion in serializable.FailsafeVersions)
        {
            // Each stored version is rebuilt through the OnlineFailsafeVersion constructor with
            // the arguments in the order Name, Id, Type, Description.
            var newFailsafeVersion = new OnlineFailsafeVersion(
                failsafeVersion.Name, failsafeVersion.Id, failsafeVersion.Type, failsafeVersion.Description);
            programInfo.OnlineFailsafeVersions.Add(newFailsafeVersion);
        }

        // Both RID link lists are rebuilt as RidLinkElement objects in stored order.
        foreach (var ridLink in serializable.FromCodedToCorrectionElementsNeverCopy)
        {
            IRidLinkElement newRidLink = new RidLinkElement(ridLink.SourceRid, ridLink.TargetRid);
            programInfo.FromCodedToCorrectionElementsNeverCopy.Add(newRidLink);
        }

        foreach (var ridLink in serializable.FromCodedToPlainAlwaysCopy)
        {
            IRidLinkElement newRidLink = new RidLinkElement(ridLink.SourceRid, ridLink.TargetRid);
            programInfo.FromCodedToPlainAlwaysCopy.Add(newRidLink);
        }
    }

    private void ReadV15FeatureSpecificValues(IFailsafeProgramInfo programInfo, FailsafeProgramInfoSerializableV14 serializable)
    {
        programInfo.CreationOfDriverIdbWithoutPrefixEnabled = serializable.CreationOfDriverIdbWithoutPrefixEnabled;
    }

    /// <summary>
    /// Restores VariableCommunicationEnabled and rebuilds each communication. Guid.Parse throws
    /// FormatException if a stored CommunicationGuid is not a valid Guid string, which ends the
    /// whole conversion.
    /// </summary>
    private void ReadV15Sp1FeatureSpecificValues(IFailsafeProgramInfo programInfo, FailsafeProgramInfoSerializableV14 serializable)
    {
        programInfo.VariableCommunicationEnabled = serializable.VariableCommunicationEnabled;

        foreach (var fCom in serializable.FCommunications)
        {
            var comInfo = new FCommunicationInfo(fCom.CommunicationName, fCom.Timeout, Guid.Parse(fCom.CommunicationGuid), fCom.Direction, fCom.RidOfAssociatedIdb);
            programInfo.FCommunications.Add(comInfo);
        }
    }

    /// <summary>
    /// Restores SafetyModeDeactivationTimeOut; if the writer skipped this group, the value read is
    /// whatever the stored object holds, 0 for a default-initialised uint.
    /// </summary>
    private void ReadV17FeatureSpecificValues(IFailsafeProgramInfo programInfo, FailsafeProgramInfoSerializableV14 serializable)
    {
        programInfo.SafetyModeDeactivationTimeOut = serializable.SafetyModeDeactivationTimeOut;
    }
}
