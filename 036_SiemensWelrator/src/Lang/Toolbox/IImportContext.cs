/*
 * Import action context with one flag for automatically selecting imported library element
 * versions.
 */
namespace Siemens.Welrator.Lang.Toolbox
{
    public interface IImportContext : IActionContext
    {
        bool AutomaticSelectImportedLibElementVersion { get; }
    }
}
