/*
 * A tree node with children, tagged with its LibSection.
 */
namespace Siemens.Welrator.PlcLanguages.LibraryService.Tree
{
    public interface ILibSectionNode : ILibNodeCollection
    {
        LibSection Section { get; }
    }
}
