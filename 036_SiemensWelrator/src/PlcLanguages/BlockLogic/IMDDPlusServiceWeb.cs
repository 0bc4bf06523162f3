/*
 * Adds a single int getter to IMDDServiceWeb; it cannot be set.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface IMDDPlusServiceWeb : IMDDServiceWeb
    {
        int EnumTabTypes { get; }
    }
}
