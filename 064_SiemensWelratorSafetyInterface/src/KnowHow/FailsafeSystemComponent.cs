namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// One member for each component property of IFailsafeSystemComponentsInfo.
    /// </summary>
    public enum FailsafeSystemComponent
    {
        BlockParameter = 0,
        JumpLabel = 1,
        Propagation = 2,
        GlobalData = 3,
        Multicall = 4,
        DSignature = 5,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        CodedBlockParameter = 6,
        JumpLabelCorrection = 7,
    }
}
