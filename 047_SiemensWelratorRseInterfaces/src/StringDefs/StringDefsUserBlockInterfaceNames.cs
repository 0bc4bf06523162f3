namespace Siemens.Welrator.Rse.Interfaces.StringDefs
{
    /// <summary>
    /// Available names of parameters / variables / RSE block interfaces.
    /// </summary>
    public static class StringDefsUserBlockInterfaceNames
    {
        /// <summary>
        /// Event Status argument of RSE_GLOBAL_GLOBAL_DB RSE block.
        /// </summary>
        public const string MessageStateArgumentName = @"EV_C";

        /// <summary>
        /// Event number argument of RSE_GLOBAL_GLOBAL_DB RSE block.
        /// </summary>
        public const string MessageNumberArgumentName = @"EV_ID";

        /// <summary>
        /// Input/Output argument of RSE_GLOBAL_GLOBAL_DB RSE block.
        /// </summary>
        public const string InputOutputArgumentName = @"IO_FLAG";

        /// <summary>
        /// LADDR argument of RSE_GLOBAL_GLOBAL_DB RSE block.
        /// </summary>
        public const string LogicalAddressArgumentName = @"LogAdr";

        /// <summary>
        /// Textlist Id argument of RSE_GLOBAL_GLOBAL_DB RSE block.
        /// </summary>
        public const string IdOfTextlibraryArgumentName = @"TextlistId";

        /// <summary>
        /// Error number argument of RSE_INFO_STATUS_DB RSE block.
        /// </summary>
        public const string ErrorNumberArgumentName = @"ErrorNo";

        /// <summary>
        /// Channel error argument of RSE_INFO_STATUS_DB RSE block.
        /// </summary>
        public const string ChannelErrorArgumentName = @"Channel_Error";

        /// <summary>
        /// Channel Number argument of RSE_INFO_STATUS_DB RSE block.
        /// </summary>
        public const string ChannelNumberArgumentName = @"ChannelNo";

        /// <summary>
        /// Error class argument of RSE_INFO_STATUS_DB RSE block.
        /// </summary>
        public const string ErrorClassArgumentName = @"ErrClass";

        /// <summary>
        /// HError class argument of RSE_INFO_STATUS_DB RSE block.
        /// </summary>
        public const string HSystemErrorClassArgumentName = @"HErrClass";

        /// <summary>
        /// Error information argument of RSE_INFO_STATUS_DB RSE block, e.g. SFC22 Return Value.
        /// </summary>
        public const string ErrorInformationArgumentName = @"SFC_RET_VAL";
    }
}
