/*
 * Writes a global FIO status block through a single parameterless call.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeTemplates
{
    internal interface IGlobalFIOStatusBlockWriter
    {
        void Write();
    }
}
