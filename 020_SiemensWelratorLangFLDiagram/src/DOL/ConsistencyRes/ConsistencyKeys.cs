namespace Siemens.Welrator.Lang.FLDiagram.DOL.ConsistencyRes
{
    /// <summary>
    /// The message keys of the FBD/LAD consistency checks and repairs, under which the check-and-repair
    /// logger reports them.
    /// </summary>
    internal static class ConsistencyKeys
    {
        public const string CHECK_ALL_TMPL_VAL_DEFINED = "CHECK_ALL_TMPL_VAL_DEFINED";

        public const string CHECK_FLD_CONNECTIONWIRES = "CHECK_FLD_CONNECTIONWIRES";

        public const string CHECK_FLD_TYPEOFCONSTANTS = "CHECK_FLD_TYPEOFCONSTANTS";

        public const string CHECK_FLD_ZIORDERCHECK = "CHECK_FLD_ZIORDERCHECK";

        public const string CHECK_TEMPLATE_VAR_OF_PARTS = "CHECK_TEMPLATE_VAR_OF_PARTS";

        public const string DETAIL_NETWORK_LOCATION_COMPARE_ERROR = "DETAIL_NETWORK_LOCATION_COMPARE_ERROR";

        public const string DETAIL_NETWORK_LOCATION_COMPARE_WARNING = "DETAIL_NETWORK_LOCATION_COMPARE_WARNING";

        public const string DIFFERENT_FLD_DISPLAY_STATES = "DIFFERENT_FLD_DISPLAY_STATES";

        public const string FINGERPRINT_ALGO = "FINGERPRINT_ALGO";

        public const string FLD_ORDERZI_UNSUPPORTED = "FLD_ORDERZI_UNSUPPORTED";

        public const string FLD_WIRE_CHECK = "FLD_WIRE_CHECK";

        public const string FLD_WIRING_NOT_SUPPORTED = "FLD_WIRING_NOT_SUPPORTED";

        public const string INVALID_FLDTEMPLATECARDINALITY = "INVALID_FLDTEMPLATECARDINALITY";

        public const string INVALID_FLD_VERSION_NETWORK = "INVALID_FLD_VERSION_NETWORK";

        public const string INVALID_FLD_VERSION_NETWORK_NOT_COMPILED = "INVALID_FLD_VERSION_NETWORK_NOT_COMPILED";

        public const string INVALID_FLD_VERSION_NETWORK_WARNING = "INVALID_FLD_VERSION_NETWORK_WARNING";

        public const string INVALID_FLOATING_COMMENT = "INVALID_FLOATING_COMMENT";

        public const string INVALID_UID_COMMENT = "INVALID_UID_COMMENT";

        public const string REPAIR_FLDTEMPLATECARDINALITY = "REPAIR_FLDTEMPLATECARDINALITY";

        public const string TAB_BETWEEN_OR_AND_POWERLINE = "TAB_BETWEEN_OR_AND_POWERLINE";
    }
}
