/*
 * Decides whether a core object is failsafe by passing it straight to the block-logic
 * IsFailsafeObject utility, adding no logic of its own.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal
{
    internal class FailsafeChecker : IFailsafeChecker
    {
        public FailsafeChecker()
        {}

        public bool IsFailsafe(ICoreObject coreObject)
        {
            return PlcLanguages.BlockLogic.InternalUtilities.IsFailsafeObject(coreObject);
        }
    }
}
