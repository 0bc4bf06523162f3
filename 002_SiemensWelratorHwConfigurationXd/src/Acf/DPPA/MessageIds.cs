/*
 * Keeps the twelve message ids as string constants, sorted by name, each value identical to its
 * constant's name. Checks refer to the constant, so each id's text lives in one place.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DPPA
{
    /// <summary>
    /// Ids of the consistency-check messages of the DP/PA master (each the id as the feedback service names its
    /// message).
    /// </summary>
    internal static class MessageIds
    {
        public const string CC_DPPA_BAUDRATE_ERROR = "CC_DPPA_BAUDRATE_ERROR";

        public const string CC_DPPA_CONNECTED_TO_NON_PA_SLAVE = "CC_DPPA_CONNECTED_TO_NON_PA_SLAVE";

        public const string CC_DPPA_MIN_ADDRESS_ERROR = "CC_DPPA_MIN_ADDRESS_ERROR";

        public const string CC_INCORRECT_DP_INTERRUPT_MODE_IN_SLAVE_FOR_REDUNDANT_CONFIGURATION = "CC_INCORRECT_DP_INTERRUPT_MODE_IN_SLAVE_FOR_REDUNDANT_CONFIGURATION";

        public const string CC_LINK_CONNECTED_TO_1500 = "CC_LINK_CONNECTED_TO_1500";

        public const string CC_MIN_REQUIRED_IM_DPDP = "CC_MIN_REQUIRED_IM_DPDP";

        public const string CC_PA_NODES_DIFFERENT_SUBNETS = "CC_PA_NODES_DIFFERENT_SUBNETS";

        public const string CC_PA_NODES_NOT_CONNECTED = "CC_PA_NODES_NOT_CONNECTED";

        public const string CC_PA_SLAVE_ADDRESS_CONFLICT_ERROR = "CC_PA_SLAVE_ADDRESS_CONFLICT_ERROR";

        public const string CC_REQUIRED_IM_DPPA_AT_0 = "CC_REQUIRED_IM_DPPA_AT_0";

        public const string CC_SLAVE_CONNECTED_TO_RED_NODE = "CC_SLAVE_CONNECTED_TO_RED_NODE";

        /// <summary>
        /// Unlike the other ids, this one is mixed case, and its value keeps that case exactly; the
        /// id is this text, not an upper-cased form of it.
        /// </summary>
        public const string CC_YLink_CONNECTED_TO_NON_GSD_SLAVE = "CC_YLink_CONNECTED_TO_NON_GSD_SLAVE";
    }
}
