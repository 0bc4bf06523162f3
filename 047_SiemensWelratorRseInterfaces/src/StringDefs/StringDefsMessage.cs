namespace Siemens.Welrator.Rse.Interfaces.StringDefs
{
    /// <summary>
    /// Prefixes for property-adapter names built per message type, e.g. MessageTypePlaceholder +
    /// "CPUNAME" gives "MT_PH_CPUNAME".
    /// </summary>
    public static class StringDefsMessage
    {
        /// <summary>
        /// MessageTypePlaceholder plus placeholder name is used as property-adapter name
        /// </summary>
        private const string MessageType = "MT_";
        public const string MessageTypeMessageText = MessageType + "MessageText_";
        public const string MessageTypeInfoText = MessageType + "InfoText_";
        public const string MessageTypePlaceholder = MessageType + "PH_";
    }
}
