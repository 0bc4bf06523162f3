namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// The names of the instruction templates' values that the string instructions look up in the
    /// template dictionaries (the other instructions name them as literals: "str_type",
    /// "return_type", "Card").
    /// </summary>
    internal static class CompilerConstants
    {
        public const string TemplateStringOperandType = "str_type";

        public const string TemplateReturnOperandType = "return_type";

        public const string TemplateCardinalityCard = "Card";
    }
}
