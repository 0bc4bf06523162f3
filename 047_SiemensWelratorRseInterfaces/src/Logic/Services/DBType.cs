namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    /// <summary>
    /// Available DB types
    /// </summary>
    public enum DBType
    {
        /// <summary>
        /// Unknown DB type
        /// </summary>
        None,
        /// <summary>
        /// Profibus DB context
        /// </summary>
        ProfibusDB,
        /// <summary>
        /// Profinet DB context
        /// </summary>
        ProfinetDB,
        /// <summary>
        /// User DB context
        /// </summary>
        UserDB,
        /// <summary>
        /// Instance db context
        /// </summary>
        InstanceDB,
        /// <summary>
        /// Shared db context
        /// </summary>
        SharedDB,
        /// <summary>
        /// Diagnostic DB context
        /// </summary>
        DiagnosticStatusDB,
        /// <summary>
        /// FC context
        /// </summary>
        FC,
        /// <summary>
        /// FB context
        /// </summary>
        FB
    }
}
