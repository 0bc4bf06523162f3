namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    public class CompiledMacroGenerator
    {
    }
}
