namespace Siemens.Welrator.Rse.Interfaces.StringDefs
{
    /// <summary>
    /// Default block names; the stored CPU settings use the same literals as their defaults, so a
    /// change here must be matched there to keep new and existing data in step.
    /// </summary>
    public static class StringDefsBlocknames
    {
        /// <summary>
        /// default name of the RSE FB.
        /// </summary>
        public const string RSEFB = "RSE_FB";

        /// <summary>
        /// default name of the RSE FC.
        /// </summary>
        public const string RSEFC = "RSE_FC";

        /// <summary>
        /// default name of the RSE DB.
        /// </summary>
        public const string RSEDB = "RSE_DB";

        /// <summary>
        /// default name of the RSE global DB.
        /// </summary>
        public const string RSEGLOBALDB = "RSE_GLOBAL_DB";

        /// <summary>
        /// default name of the RSE diagnostic status DB.
        /// </summary>
        public const string RSEDIAGNOSTICSTATUSDB = "RSE_DIAGNOSTIC_STATUS_DB";
    }
}
