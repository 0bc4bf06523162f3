namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    public class MacroOperation
    {
    }
}
