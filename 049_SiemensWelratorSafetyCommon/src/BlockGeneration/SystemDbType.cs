namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    /// <summary>
    /// The numeric values are explicit; keep them stable if the values are stored or compared as
    /// numbers.
    /// </summary>
    public enum SystemDBType
    {
        SystemInfoDb = 0,
        GlobalCorrectionDb = 1,
    }
}
