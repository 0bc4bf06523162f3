using System.Runtime.Serialization;

namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    /// <summary>
    /// The contract name, namespace and numeric values are part of the stored data, so renaming or
    /// renumbering breaks reading of data already stored.
    /// </summary>
    [DataContract(Name = "JumpLabelDirection", Namespace = "http://www.siemens.example/Automation/2016/08/Step7-Safety/PlainCodedData")]
    public enum JumpLabelDirection
    {
        [EnumMember]
        Undefined = 0,

        [EnumMember]
        Forward = 1,

        [EnumMember]
        Backward = 2,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        BACKWARD = Backward,
        Backwards = 3,
        FORWARD = Forward,
        Forwards = 4,
    }
}
