/*
 * Both a net element and a sequence element: a named, numbered transition in its parent sequence,
 * with one preceding and one succeeding element.
 */
namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface ITransitionToCheck : INetElementToCheck, ISequenceElementToCheck
    {
        string Name { get; }
        int Number { get; }
        bool IsDeleted { get; }
        ISequenceToCheck ParentSequence { get; }
        ISequenceElementToCheck GetPreceedingElement();
        ISequenceElementToCheck GetSucceedingElement();
    }
}
