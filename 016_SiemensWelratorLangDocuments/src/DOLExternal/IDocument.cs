/*
 * One generated document, given as a file extension and its text content.
 */
namespace Siemens.Welrator.Lang.Documents.DOLExternal
{
    public interface IDocument
    {
        string FileExtension { get; }

        string Content { get; }
    }
}
