/*
 * Defines protobuf-net data contracts for runtime group data, version entries, communication
 * entries, I/O channel driver info and rid links. On the wire, fields are identified only by their
 * ProtoMember numbers, so changing or reusing a number stops stored data from mapping back to the
 * same property. FailsafeRtgDataSerializableV14 nests a list of IoChannelDriverInfoSerializableV14
 * and an AckOpInfoSerializableV14. The types carry data only, with no logic beyond constructors.
 */
using ProtoBuf;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    /// Without SkipConstructor, deserialization runs the parameterless constructor, so
    /// FChannelDriverInfos starts as an empty list before stream values are applied.
    /// </summary>
    [ProtoContract]
    public class FailsafeRtgDataSerializableV14
    {
        public FailsafeRtgDataSerializableV14()
        {
            // protobuf-net writes nothing for an empty list, so this keeps the property non-null
            // after a round trip with no channel entries.
            FChannelDriverInfos = new List<IoChannelDriverInfoSerializableV14>();
        }

        [ProtoMember(1)]
        [UsedImplicitly]
        public int RuntimegroupId { get; set; }

        [ProtoMember(2)]
        [UsedImplicitly]
        public int LocaldataLength { get; set; }

        [ProtoMember(3)]
        [UsedImplicitly]
        public List<IoChannelDriverInfoSerializableV14> FChannelDriverInfos { get; set; }

        /// <summary>
        /// Stored separately from SystemAckOpInfo; this class does not tie the two together.
        /// </summary>
        [ProtoMember(4)]
        public bool HasSystemAckOp { get; set; }

        [ProtoMember(5)]
        public AckOpInfoSerializableV14 SystemAckOpInfo { get; set; }

        [ProtoMember(6)]
        public int MaxRtgCycleTime { get; set; }

        [ProtoMember(7)]
        public int WarnRtgCycleTime { get; set; }

        [ProtoMember(8)]
        [UsedImplicitly]
        public uint HWCCversion { get; set; }

        [ProtoMember(9)]
        public uint CycleTime { get; set; }

        [ProtoMember(10)]
        public uint PhaseShift { get; set; }

        [ProtoMember(11)]
        public uint Priority { get; set; }

        /// <summary>
        /// Keyed by FailsafeBlockType; a null dictionary is simply not written, so it comes back
        /// null.
        /// </summary>
        [ProtoMember(12)]
        public Dictionary<FailsafeBlockType, uint> RuntimeGroupFrameDbNumbers { get; set; }

        [ProtoMember(13)]
        public string FobName { get; set; }

        [ProtoMember(14)]
        public string MainSafetyName { get; set; }

        [ProtoMember(15)]
        public IEnumerable<uint> AssociatedSplitFobGuids { get; set; }

        [ProtoMember(16)]
        public uint RidOfAssociatedGlobalCorrectionBlock { get; set; }

        [ProtoMember(17)]
        public string BlockNameOfPreProcessor { get; set; }

        [ProtoMember(18)]
        public string BlockNameOfPostProcessor { get; set; }

        [ProtoMember(19)]
        public string MainSafetyIDBName { get; set; }
    }

    [ProtoContract]
    public class FailsafeVersionSerializableV14
    {
        [ProtoMember(1)]
        public string Description { get; set; }

        [ProtoMember(2)]
        public int Id { get; set; }

        [ProtoMember(3)]
        public string Name { get; set; }

        [ProtoMember(4)]
        public short Type { get; set; }
    }

    /// <summary>
    /// SkipConstructor creates instances on deserialization without running any constructor; this
    /// type has no parameterless constructor, so every property gets its value only from the stream
    /// or keeps its default.
    /// </summary>
    [ProtoContract(SkipConstructor = true)]
    public class FCommunicationSerializableV15
    {
        /// <summary>
        /// Used only when code builds an instance directly; deserialization bypasses it, so any
        /// logic added here would not run for stored data.
        /// </summary>
        public FCommunicationSerializableV15(string communicationName, int timeout, string guid, Direction direction, uint ridOfAssociatedIdb)
        {
            CommunicationName = communicationName;
            Timeout = timeout;
            CommunicationGuid = guid;
            Direction = direction;
            RidOfAssociatedIdb = ridOfAssociatedIdb;
        }

        [ProtoMember(1)]
        public string CommunicationName { get; set; }

        [ProtoMember(2)]
        public int Timeout { get; set; }

        [ProtoMember(3)]
        public string CommunicationGuid { get; set; }

        /// <summary>
        /// protobuf-net stores the enum as its numeric value, so renumbering Direction members
        /// changes how stored data is read.
        /// </summary>
        [ProtoMember(4)]
        public Direction Direction { get; set; }

        [ProtoMember(5)]
        public uint RidOfAssociatedIdb { get; set; }
    }

    /// <summary>
    /// Addresses are held as separate byte and bit fields for the channel start and end, and as
    /// byte-only start and end ranges of the module's input and output areas.
    /// </summary>
    [ProtoContract]
    public class IoChannelDriverInfoSerializableV14
    {
        [ProtoMember(1)]
        public int LogicalAddressOfModule { get; set; }

        [ProtoMember(2)]
        public int NumberOfCorrespondingCoverDriverInstanceBlock { get; set; }

        [ProtoMember(3)]
        public OperandRange RangeOfDriver { get; set; }

        [ProtoMember(4)]
        public ProfisafeDataType DataTypeOfChannel { get; set; }

        [ProtoMember(5)]
        public uint CountOfSubchannels { get; set; }

        [ProtoMember(6)]
        public int ChannelStartAddressByte { get; set; }

        [ProtoMember(7)]
        public int ChannelStartAddressBit { get; set; }

        [ProtoMember(8)]
        public int ChannelEndAddressByte { get; set; }

        [ProtoMember(9)]
        public int ChannelEndAddressBit { get; set; }

        [ProtoMember(10)]
        public int StartAddressOfModuleInRangeByte { get; set; }

        [ProtoMember(11)]
        public int EndAddressOfModuleInRangeByte { get; set; }

        [ProtoMember(12)]
        public int StartAddressOfModuleOutRangeByte { get; set; }

        [ProtoMember(13)]
        public int EndAddressOfModuleOutRangeByte { get; set; }

        [ProtoMember(14)]
        public int QualifierBitStartAddress { get; set; }

        [ProtoMember(15)]
        public int QualifierCount { get; set; }

        [ProtoMember(16)]
        public IEnumerable<char> IsActiveChannelMask { get; set; }

        [ProtoMember(17)]
        public uint ChannelNumber { get; set; }
    }

    /// <summary>
    /// Holds one pair of rids, source then target, with no check of either value.
    /// </summary>
    [ProtoContract]
    public class RidLinkSerializableV14
    {
        [ProtoMember(1)]
        public uint SourceRid { get; set; }

        [ProtoMember(2)]
        public uint TargetRid { get; set; }
    }
}
