namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Import
{
    /// <summary>
    /// Whether an IPI target can be updated from a new one, and how far.
    /// </summary>
    internal enum UpdateCompatibility
    {
        FullCompatible,
        Compatible,
        Incompatible,
        IncompatibleDifferentType
    }
}
