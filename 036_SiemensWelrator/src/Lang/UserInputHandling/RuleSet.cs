namespace Siemens.Welrator.Lang.UserInputHandling
{
    public enum RuleSet
    {
        /// <summary>
        /// Rule set for Name or Group Name - checks and repairs forbidden characters in Name/Group Name.
        /// </summary>
        Name,

        /// <summary>
        /// Rule set for Literal Constant (e.g. in variable tables) - checks and repairs forbidden characters in Name/Group Name.
        /// </summary>
        LiteralConstant,

        /// <summary>
        /// Rule set for comment at block / element level - checks and repairs forbidden characters in Comment.
        /// </summary>
        SingleLineText,

        /// <summary>
        /// Rule set for multi-line comment (block / network / element level) - checks and repairs forbidden characters in Comment.
        /// </summary>
        MultiLineText,

        /// <summary>
        /// Rule set for multi-line comment (block / network / element level), which allow LF, but skip CR - checks and repairs forbidden characters in Comment.
        /// </summary>
        MultiLineSkipCRText,

        /// <summary>
        /// Rule set for name parameterized by literal constants (e.g. in BRIVOBEX exchange file representing literalConstant#name pair) - checks and repairs forbidden characters in Name.
        /// </summary>
        SingleLineAllowSpecifiedText,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Default = 6,
        PLCOpenXML = 7,
        SingleLine = 8,
    }
}
