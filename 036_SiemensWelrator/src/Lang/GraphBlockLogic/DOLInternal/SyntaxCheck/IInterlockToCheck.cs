/*
 * A net element bound to the step that owns the interlock.
 */
namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface IInterlockToCheck : INetElementToCheck
    {
        IStepToCheck ParentStep { get; }
    }
}
