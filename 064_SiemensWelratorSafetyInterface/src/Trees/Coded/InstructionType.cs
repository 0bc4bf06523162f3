namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// A value of 0, for example an unset field, reads as PlainRelated.
    /// </summary>
    internal enum InstructionType
    {
        PlainRelated,
        Protection,
        // The kinds the coded trees of the F-compiler (050) and the signature (054) name: sections, interface, macro,
        // call and parameter instructions; values after the last.
        Normal,
        InterfaceInstruction,
        Macro,
        Macro1,
        Call,
        Actual,
        Input,
        Code,
        CodeGeneratingMacro,
        Function,
        Program,
        Structured,
        Unknown,
        Nothing,
        op_calls
    }
}
