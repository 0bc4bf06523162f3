/*
 * An artifact that holds a single line of text to print.
 */
namespace Siemens.Welrator.Safety.Printing.VisualArtifacts
{
    internal interface IPrintTextline : IPrintArtifact
    {
        string Text { get; }
    }
}
