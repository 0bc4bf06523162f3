namespace Siemens.Welrator.Lang.FLDiagram.DOL.ConsistencyRes
{
    /// <summary>
    /// The local ids of the FBD/LAD consistency check and repair messages (of the component's message
    /// catalogue), under which the check-and-repair logger reports them; numbered in the order listed.
    /// </summary>
    internal static class ConsistencyKeys
    {
        public const int CHECK_ALL_TMPL_VAL_DEFINED = 1;

        public const int CHECK_FLD_CONNECTIONWIRES = 2;

        public const int CHECK_FLD_TYPEOFCONSTANTS = 3;

        public const int CHECK_FLD_ZIORDERCHECK = 4;

        public const int CHECK_TEMPLATE_VAR_OF_PARTS = 5;

        public const int DETAIL_NETWORK_LOCATION_COMPARE_ERROR = 6;

        public const int DETAIL_NETWORK_LOCATION_COMPARE_WARNING = 7;

        public const int DIFFERENT_FLD_DISPLAY_STATES = 8;

        public const int FINGERPRINT_ALGO = 9;

        public const int FLD_ORDERZI_UNSUPPORTED = 10;

        public const int FLD_WIRE_CHECK = 11;

        public const int FLD_WIRING_NOT_SUPPORTED = 12;

        public const int INVALID_FLDTEMPLATECARDINALITY = 13;

        public const int INVALID_FLD_VERSION_NETWORK = 14;

        public const int INVALID_FLD_VERSION_NETWORK_NOT_COMPILED = 15;

        public const int INVALID_FLD_VERSION_NETWORK_WARNING = 16;

        public const int INVALID_FLOATING_COMMENT = 17;

        public const int INVALID_UID_COMMENT = 18;

        public const int REPAIR_FLDTEMPLATECARDINALITY = 19;

        public const int TAB_BETWEEN_OR_AND_POWERLINE = 20;
    }
}
