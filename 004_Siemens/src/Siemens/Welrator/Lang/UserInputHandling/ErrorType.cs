namespace Siemens.Welrator.Lang.UserInputHandling
{
    /// <summary>
    /// Numbers of the parser's error messages, as the parser reports them (yy_err_report, LogError). A number
    /// below 4096 stands for the message BL_PARSE_ and the number plus 4096 in hex (ParserError), so the
    /// message BL_PARSE_1064 has the number 0x64.
    /// </summary>
    public static class ErrorType
    {
        public const int ERR_BL_PARSE_1064 = 0x1064 - 0x1000;
        public const int ERR_BL_PARSE_1164 = 0x1164 - 0x1000;
        public const int ERR_BL_PARSE_1167 = 0x1167 - 0x1000;
        public const int ERR_BL_PARSE_116A = 0x116A - 0x1000;
        public const int ERR_BL_PARSE_119F = 0x119F - 0x1000;
        public const int ERR_BL_PARSE_11A0 = 0x11A0 - 0x1000;
        public const int ERR_BL_PARSE_11AC = 0x11AC - 0x1000;
        public const int ERR_BL_PARSE_11E5 = 0x11E5 - 0x1000;
    }
}
