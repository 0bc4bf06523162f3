/*
 * Lists compile kinds; Unknown is declared first, so it is the enum's default value 0.
 */
namespace Siemens.Welrator.Safety.Compiler.Common
{
    internal enum CompileType
    {
        Unknown,
        Delta,
        Full,
        Compile4TypeCreation,
        Block,
        NoCompile,
        InternalSplExportProgramCompile,
        FastCommissioningDelta,
    }
}
