namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis plus job of the PLC languages (named by ITisTODiagnosticsJob).
    /// </summary>
    public interface ITisPlusJob
    {
    }
}
