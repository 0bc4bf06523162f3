/*
 * Declares one call that removes a code block's compile unit content for a controller target and
 * returns a bool.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface ISystemKnowHowProtectionUpgrade
    {
        bool RemoveCompileUnitContent(ICoreObject controllerTarget, ICodeBlock codeBlock);
    }
}
