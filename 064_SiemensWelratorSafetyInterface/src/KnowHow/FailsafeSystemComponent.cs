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
        DSignature = 5
    }
}
