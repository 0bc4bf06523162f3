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
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        GlobalCorrection = 2,
    }
}
