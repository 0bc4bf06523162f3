/*
 * Assembles the complete file content and returns it as one string.
 */
namespace Siemens.Welrator.Lang.Blocks.Documents.DOL
{
    internal interface IDirector
    {
        string ConstructFileContent();
    }
}
