/*
 * Kinds of library tree nodes. Undef has value 0 and is therefore the default.
 */
namespace Siemens.Welrator.PlcLanguages.LibraryService.Tree
{
    public enum LibNodeType
    {
        Undef,
        Root,
        Section,
        Folder,
        Library,
        Category,
        Element
    }
}
