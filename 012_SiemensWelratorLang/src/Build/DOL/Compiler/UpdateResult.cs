/*
 * Lists three outcomes: generate the interface, update the interface, or error.
 */
namespace Siemens.Welrator.Lang.Build.DOL.Compiler
{
    public enum UpdateResult
    {
        GenerateInterface,
        UpdateInterface,
        Error
    }
}
