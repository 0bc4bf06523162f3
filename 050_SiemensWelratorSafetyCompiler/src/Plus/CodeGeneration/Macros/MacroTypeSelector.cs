/*
 * An immutable pair of source and destination strings, which MacroSource builds from each
 * TypeSelector element after the string factory has processed them.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    internal class MacroTypeSelector
    {
        public MacroTypeSelector(string source, string destination)
        {
            Source = source;
            Destination = destination;
        }

        public string Source { get; }

        public string Destination { get; }
    }
}
