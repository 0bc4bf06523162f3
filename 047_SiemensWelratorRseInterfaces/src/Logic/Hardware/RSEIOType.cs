namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    /// <summary>
    /// IOType
    /// </summary>
    public enum RSEIOType
    {
        /// <summary>
        /// Input and Output take 1 and 2, while the later members are single bits from 16 up, so
        /// they do not clash with the first three.
        /// </summary>
        Default = 0,
        Input,
        Output,
        Diagnostics = 16,
        Substitution = 32,
        QualityInfo = 64,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        Diagnose = 65,
    }
}
