namespace Siemens.Welrator.Rse.Interfaces.StringDefs
{
    public static class StringDefsPlaceholder
    {
        /// <summary>
        /// Placeholder names double as property-adapter names, so they must stay unique against the
        /// other adapter names.
        /// </summary>
        public const string CPUNAME = "CPUNAME";
        /// <summary>
        /// string is used as displayed name of the placeholder and it's property-adapter name.
        /// </summary>
        public const string WELRATORSTATIONSNAME = "WELRATORSTATIONSNAME";
        /// <summary>
        /// the placeholder used in textlibrary usersyntax command to use RSEGlobalVariables-Datablock for textlibrary number
        /// </summary>
        public const string TextLibPlaceholderForMapping = "[TEXTLIB]";

        /// <summary>
        /// the placeholder used in textlibrary usersyntax command to use RSEGlobalVariables-Datablock for help textlibrary number
        /// </summary>
        public const string HelpTextLibPlaceholderForMapping = "[HLPTEXTLIB]";
        /// <summary>
        /// Name of the placeholder which is used for the severity level of the messages.
        /// </summary>
        public const string SEVERITY = "SEVERITY";
        /// <summary>
        /// Name of the placeholder which is used for the log address of the messages.
        /// </summary>
        public const string LOGADDRESS = "BG_LOGADDRESS";
        /// <summary>
        /// Name of the placeholder which is used for the channel identifier of the messages.
        /// </summary>
        public const string CHANNELIDENTIFIER = "BG_CHANNELIDENTIFIER";
    }
}
