/*
 * Instruction library sections. Basic has value 0 and is the default.
 */
namespace Siemens.Welrator.PlcLanguages.LibraryService.Tree
{
    public enum LibSection
    {
        Basic,
        Extended,
        Technology,
        Communication,
        Other,
    }
}
