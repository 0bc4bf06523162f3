/*
 * An element of printed output that accepts a visitor and caller data.
 */
namespace Siemens.Welrator.Safety.Printing.VisualArtifacts
{
    internal interface IPrintArtifact
    {
        void Visit<T>(IPrintVisitor<T> visitor, T data);
    }
}
