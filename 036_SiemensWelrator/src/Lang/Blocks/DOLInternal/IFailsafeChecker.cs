/*
 * Tells for one ICoreObject whether it is failsafe; being internal, the contract is usable only
 * inside its own assembly.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal
{
    internal interface IFailsafeChecker
    {
        bool IsFailsafe(ICoreObject coreObject);
    }
}
