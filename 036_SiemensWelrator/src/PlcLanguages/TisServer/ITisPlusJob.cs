namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The tis plus job of the PLC languages (named by ITisTODiagnosticsJob).
    /// </summary>
    public interface ITisPlusJob : System.IDisposable
    {
        uint Rid { get; }

        string Name { get; set; }

        /// <summary>The OMS error code of the job's last request.</summary>
        long OmsErrorCode { get; }
    }
}
