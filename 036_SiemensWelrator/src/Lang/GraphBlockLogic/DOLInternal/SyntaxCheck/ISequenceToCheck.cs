/*
 * A numbered sequence within its parent block, which lists its steps and transitions and counts
 * its start steps.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface ISequenceToCheck
    {
        int Number { get; }
        IGraphModelToCheck ParentBlock { get; }
        IEnumerable<IStepToCheck> GetSteps();
        IEnumerable<ITransitionToCheck> GetTransitions();
        int GetStartStepsCount();
    }
}
