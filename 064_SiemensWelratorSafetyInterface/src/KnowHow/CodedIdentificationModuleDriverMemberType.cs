namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Chooses between the coded data member and the coded PDU data member.
    /// </summary>
    public enum CodedIdentificationModuleDriverMemberType
    {
        CodedDataMember = 0,
        CodedPduDataMember = 1
    }
}
