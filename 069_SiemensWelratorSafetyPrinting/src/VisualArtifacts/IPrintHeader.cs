/*
 * A heading artifact with its text and nesting depth.
 */
namespace Siemens.Welrator.Safety.Printing.VisualArtifacts
{
    internal interface IPrintHeader : IPrintArtifact
    {
        string Text { get; }

        int Depth { get; }
    }
}
