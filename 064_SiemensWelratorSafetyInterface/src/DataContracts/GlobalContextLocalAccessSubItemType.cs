using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// Data contract enum: the name, namespace and explicit values all form part of the serialized
    /// format and must not change.
    /// </summary>
    [DataContract(
        Name = "GlobalContextLocalAccessSubItemType",
        Namespace = "http://www.automation-vendor.example/Automation/2016/08/Step7-Safety/PlainCodedData"
        )]
    public enum GlobalContextLocalAccessSubItemType
    {
        [EnumMember] Undefined = 0,
        [EnumMember] Read = 10,
        [EnumMember] ArrayRelated = 15,
        [EnumMember] Propagation = 20,
        /// <summary>
        /// Values from 1000 up mark call-related items.
        /// </summary>
        [EnumMember] Call = 1000,
        [EnumMember] CallJumpCorrection = 1001,
        [EnumMember] CallLoopEndCorrection = 1002,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ARRAY = 1003,
        CALL_RECORD_1000 = 1004,
        CCorrRead = 1005,
        CallStart = 1006,
        JumpLabelCorrectionBlockStart = 1007,
        LoopEndCorrectionBlockStart = 1008,
        PROPAGATION = Propagation,
        READ = Read,
    }
}
