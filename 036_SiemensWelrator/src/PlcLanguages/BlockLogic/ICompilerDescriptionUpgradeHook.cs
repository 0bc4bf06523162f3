using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Hook for upgrading blocks. This interface has to be implemented in the client blocks (LAD/FBD etc).
    /// </summary>
    public interface ICompilerDescriptionUpgradeHook
    {
        /// <summary>
        /// Client upgrade of an object; the result tells whether it succeeded.
        /// </summary>
        bool ExecuteClientUpgrade(ICoreObject objectToConvert, IConvertInfo convertInfo);
    }
}
