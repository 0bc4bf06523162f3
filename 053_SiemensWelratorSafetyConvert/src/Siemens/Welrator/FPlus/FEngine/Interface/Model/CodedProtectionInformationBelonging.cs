namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// What an older version's coded protection information belongs to; the convert moves only a PLC instance block's
    /// protection to the block's information (CodedProtectionSourceToTargetResolver).
    /// </summary>
    public enum CodedProtectionInformationBelonging
    {
        PlcInstanceBlock
    }
}
