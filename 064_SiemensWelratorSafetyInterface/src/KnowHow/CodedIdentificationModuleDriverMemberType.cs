namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Chooses between the coded data member and the coded PDU data member.
    /// </summary>
    public enum CodedIdentificationModuleDriverMemberType
    {
        CodedDataMember = 0,
        CodedPduDataMember = 1,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Signature = 2,
        Value = 3,
    }
}
