/*
 * Provides one Accept overload per artifact kind. T is contravariant, so a visitor taking object
 * data can serve callers that pass more specific data.
 */
namespace Siemens.Welrator.Safety.Printing.VisualArtifacts
{
    internal interface IPrintVisitor<in T>
    {
        void Accept(IPrintContainer container, T data);

        void Accept(IPrintHeader header, T data);

        void Accept(IPrintTable table, T data);

        void Accept(PrintPageBreak printPageBreak, T data);

        void Accept(IPrintTextline text, T data);

        void Accept(IPrintComment text, T data);
    }
}
