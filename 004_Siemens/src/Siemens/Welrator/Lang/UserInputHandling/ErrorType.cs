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

        // The others are the block logic errors of the same name after BL_.
        public const int ERR_DEFAULTVALUE_NOT_SUPPORTED = (int)Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BL_DEFAULTVALUE_NOT_SUPPORTED;
        public const int ERR_NON_INSTANTIABLE_BLOCK = (int)Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BL_NON_INSTANTIABLE_BLOCK;
        public const int ERR_MAX_COMMENT_LENGTH_EXCEEDED = (int)Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BL_MAX_COMMENT_LENGTH_EXCEEDED;
        public const int ERR_INVALID_VALUE = (int)Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BL_INVALID_VALUE;
        public const int ERR_OPTIMIZED_BLOCK_NOT_SPECIFIED = (int)Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BL_OPTIMIZED_BLOCK_NOT_SPECIFIED;
        public const int ERR_INVALID_CLASSIC_OB = (int)Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BL_INVALID_CLASSIC_OB;
        public const int ERR_BL_DB_ACCESS_CANNOT_BE_RESOLVED = (int)Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError.BL_DB_ACCESS_CANNOT_BE_RESOLVED;
    }
}
