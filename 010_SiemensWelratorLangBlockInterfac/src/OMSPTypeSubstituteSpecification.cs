namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// The omsptype substitute specification values its users tell apart.
    /// </summary>
    public enum OMSPTypeSubstituteSpecification
    {
    }
}
