namespace Siemens.Welrator.Rse.Interfaces.StringDefs
{
    public static class StringDefsCommon
    {
        /// <summary>
        /// Abbreviation for Rapid Start Engineering.
        /// </summary>
        public const string Rse = "RSE";

        /// <summary>
        /// Anchor identifier for the reporting feature; stored or looked-up data keyed by it
        /// depends on this exact value.
        /// </summary>
        public const string RseAnchorId = "ReportSystemErrors";

        /// <summary>
        /// Argument User Block description.
        /// </summary>
        public const string UserBlockNoArgumentDescription = "--";

        /// <summary>
        /// Configuration file name of a S7 message package.
        /// </summary>
        public const string IniFile = "s7usfasx.ini";

        /// <summary>
        /// Not necessarily a S7 message package resource file name.
        /// </summary>
        public const string DtaFile = "s7usfasx.dta";

        /// <summary>
        /// Base name only; callers build full resource file names from it.
        /// </summary>
        public const string ClassicResourceFileNameBase = "S7usfal";
    }
}
