/*
 * A named, numbered step in its parent sequence, with a single preceding element and a single
 * succeeding element, plus getters for its actions, interlock and supervision.
 */
namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface IStepToCheck : ISequenceElementToCheck
    {
        string Name { get; }
        int Number { get; }
        bool IsDeleted { get; }
        ISequenceToCheck ParentSequence { get; }
        ISequenceElementToCheck GetPreceedingElement();
        ISequenceElementToCheck GetSucceedingElement();
        IActionsToCheck GetActions();
        IInterlockToCheck GetInterlock();
        ISupervisionToCheck GetSupervision();
    }
}
