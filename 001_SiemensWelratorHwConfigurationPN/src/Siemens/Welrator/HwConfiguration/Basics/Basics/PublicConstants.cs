namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// Names the hardware configuration shares with its callers: the lean method that gives the menu ids of the
    /// detailed compare (the editors of the parameters and the commissioning of a module) and the arguments it fills.
    /// </summary>
    public static class PublicConstants
    {
        public static readonly string s_LeanBLMethodGetCompareMenuIds = "GetCompareMenuIds";

        public static readonly string s_GetCompareMenuIdsArgumentNameParametersId = "ParametersId";

        public static readonly string s_GetCompareMenuIdsArgumentNameCommissioningId = "CommissioningId";

        public static readonly string s_GetCompareMenuIdsArgumentNameParametersTitle = "ParametersTitle";

        public static readonly string s_GetCompareMenuIdsArgumentNameCommissioningTitle = "CommissioningTitle";
    }
}
