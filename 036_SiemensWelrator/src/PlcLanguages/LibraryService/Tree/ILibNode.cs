/*
 * Base tree node contract: each node reports its LibNodeType.
 */
namespace Siemens.Welrator.PlcLanguages.LibraryService.Tree
{
    public interface ILibNode
    {
        LibNodeType Type { get; }
    }
}
