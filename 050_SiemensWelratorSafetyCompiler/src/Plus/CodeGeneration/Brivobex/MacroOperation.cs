namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// One operation of a compiled macro (CompiledMacro.Print): a text printed as it stands, or an operand printed as its
    /// replacement.
    /// </summary>
    internal class MacroOperation
    {
        public MacroOperation(MacroOperationType type, string operand)
        {
            Type = type;
            Operand = operand;
        }

        public MacroOperationType Type { get; }

        public string Operand { get; }
    }
}
