/*
 * Converts in both directions between software-target id bytes and a target's core object.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal
{
    public interface ISwTargetCoreObjectSupport
    {
        ICoreObject TryGetCoreTarget(byte[] swTargetId);

        byte[] TryGetSwTargetId(ICoreObject coreTarget);
    }
}
