namespace Siemens.Welrator.HwConfiguration.PNFunctions._MetaData
{
    /// <summary>
    /// Keys of the messages the functions report (consistency checks, changes made for the user); each key is
    /// the message's name in the functions' message texts.
    /// </summary>
    internal static class Messages
    {
        internal const string CC_IRT_LINELENGTH_NOTSPECIFIED = "CC_IRT_LINELENGTH_NOTSPECIFIED";

        internal const string CC_Msg_SignalDelayTimeLessThanMinValue = "CC_Msg_SignalDelayTimeLessThanMinValue";

        internal const string CC_Msg_SignalDelayTimeMoreThanMaxValue = "CC_Msg_SignalDelayTimeMoreThanMaxValue";

        internal const string PNIRT_LINE_LENGTH_CHANGED = "PNIRT_LINE_LENGTH_CHANGED";

        internal const string PORT_MEDIUM_DUPLEX_CHANGED = "PORT_MEDIUM_DUPLEX_CHANGED";

        internal const string PREAMBLE_SHORTENING_FEATURE_LOST_MSG = "PREAMBLE_SHORTENING_FEATURE_LOST_MSG";
    }
}
