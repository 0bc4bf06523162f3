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
        FB,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        DB = 9,
        Db = 10,
        DbDiagnosticStatus = 11,
        DbGlobal = 12,
        GlobalDB = 13,
        NotADB = 14,
        PB = 15,
        PN = 16,
        RSEDB = 17,
        UserBlockDB = 18,
    }
}
