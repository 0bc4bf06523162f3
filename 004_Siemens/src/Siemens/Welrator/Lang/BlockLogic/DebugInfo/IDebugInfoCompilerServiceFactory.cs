using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DebugInfo
{
    /// <summary>
    /// Creates the debug-info service of one plus compile of a code block; loaded as a dlc by its full name.
    /// </summary>
    public interface IDebugInfoCompilerServiceFactory
    {
        IDebugInfoCompilerService CreateDebugInfoCompilerService(IUIdProvider uidProvider, IPlusCodeBlock plusCodeBlock);
    }
}
