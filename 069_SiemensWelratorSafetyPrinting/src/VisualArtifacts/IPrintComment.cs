/*
 * An artifact that carries only a comment text to print.
 */
namespace Siemens.Welrator.Safety.Printing.VisualArtifacts
{
    internal interface IPrintComment : IPrintArtifact
    {
        string CommentText { get; }
    }
}
