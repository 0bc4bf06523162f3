/*
 * Protobuf contract for a fail-safe program's number ranges, settings, signatures and nested
 * lists, which ProgramInfoConverter fills from an IFailsafeProgramInfo and reads back into one.
 * The constructor gives every list property an empty instance, so the converter can append to the
 * lists directly. The ProtoMember tags fix the wire layout, so the numbers already assigned to
 * members must keep their meaning.
 */
using System.Collections.Generic;
using ProtoBuf;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms;

[ProtoContract]
public class FailsafeProgramInfoSerializableV14
{
    /// <summary>
    /// Every list property is created here, so ConvertToSerializableObject can Add to it without a
    /// null check, and an instance built by this constructor yields empty lists rather than null
    /// when nothing is added.
    /// </summary>
    public FailsafeProgramInfoSerializableV14()
    {
        MaxRtgCycleTimes = new List<int>();

        SystemAckOpInfos = new List<AckOpInfoSerializableV14>();

        FChannelDriverInfos = new List<IoChannelDriverInfoSerializableV14>();
        FailsafeProgramPassword = new List<byte>();

        //These parts are new in V14SP1
        FailsafeVersions = new List<FailsafeVersionSerializableV14>();
        FromCodedToCorrectionElementsNeverCopy = new List<RidLinkSerializableV14>();
        FromCodedToPlainAlwaysCopy = new List<RidLinkSerializableV14>();

        //New in V15
        FCommunications = new List<FCommunicationSerializableV15>();
    }

    [ProtoMember(1)]
    public int NumberRangeMinDB { get; set; }

    [ProtoMember(2)]
    public int NumberRangeMaxDB { get; set; }

    [ProtoMember(3)]
    public int NumberRangeMinFB { get; set; }

    [ProtoMember(4)]
    public int NumberRangeMaxFB { get; set; }

    [ProtoMember(5)]
    public int NumberRangeMinFC { get; set; }

    [ProtoMember(6)]
    public int NumberRangeMaxFC { get; set; }

    [ProtoMember(7)]
    public string SafetySystemVersion { get; set; }

    /// <summary>
    /// Tags jump from 7 to 10 here; no member of this contract uses tag 8 or 9.
    /// </summary>
    [ProtoMember(10)]
    public int LocaldataLength { get; set; }

    [ProtoMember(11)]
    public bool SafetyModeCanBeDisabled { get; set; }

    [ProtoMember(12)]
    public List<byte> FailsafeProgramPassword { get; set; }

    [ProtoMember(13)]
    public BlockNumberAssignment BlockNumberAssignmentMode { get; set; }

    [ProtoMember(14)]
    public List<IoChannelDriverInfoSerializableV14> FChannelDriverInfos { get; set; }

    [ProtoMember(15)]
    public List<AckOpInfoSerializableV14> SystemAckOpInfos { get; set; }

    [ProtoMember(16)]
    public List<int> MaxRtgCycleTimes { get; set; }

    [ProtoMember(17)]
    public uint HWCCversion { get; set; }

    [ProtoMember(18)]
    public uint FCCconfigSwPart { get; set; }

    [ProtoMember(19)]
    public uint HWCCexpected { get; set; }

    [ProtoMember(20)]
    public uint HWCCactual { get; set; }

    [ProtoMember(21)]
    public bool ConsistentUploadEnabled { get; set; }

    [ProtoMember(22)]
    public uint FunctionVersionsIdentifier { get; set; }

    /// <summary>
    /// This member has no DataFormat.WellKnown, so unlike DateTimeSerializableV19 it uses
    /// protobuf-net's default DateTime encoding.
    /// </summary>
    [ProtoMember(23)]
    public System.DateTime LastOfflineCompileTime { get; set; }

    [ProtoMember(24)]
    public uint OverallSystemSignature { get; set; }

    [ProtoMember(25)]
    public bool IsFChangeLogActive { get; set; }

    [ProtoMember(26)]
    public List<FailsafeVersionSerializableV14> FailsafeVersions { get; set; }

    [ProtoMember(27)]
    public uint SafetyHardwareSignatureActual { get; set; }

    [ProtoMember(28)]
    public uint FunctionalHardwareSignatureActual { get; set; }

    [ProtoMember(29)]
    public List<RidLinkSerializableV14> FromCodedToCorrectionElementsNeverCopy { get; set; }

    [ProtoMember(30)]
    public List<RidLinkSerializableV14> FromCodedToPlainAlwaysCopy { get; set; }

    [ProtoMember(31)]
    public bool CreationOfDriverIdbWithoutPrefixEnabled { get; set; }

    [ProtoMember(32)]
    public bool VariableCommunicationEnabled { get; set; }

    /// <summary>
    /// Filled only when consistent upload is enabled. Each entry carries its Guid as a string,
    /// which the converter turns back into a Guid with Guid.Parse.
    /// </summary>
    [ProtoMember(33)]
    public List<FCommunicationSerializableV15> FCommunications { get; set; }

    [ProtoMember(34)]
    public uint SafetyModeDeactivationTimeOut { get; set; }
}
