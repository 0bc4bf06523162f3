/*
 * A net element tied to its parent step, which also reports whether warn coils are supported.
 */
namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface ISupervisionToCheck : INetElementToCheck
    {
        IStepToCheck ParentStep { get; }

        bool WarnCoilsSupported { get; }
    }
}
