/*
 * A sequence element with a branch type that exposes enumerables of preceding and succeeding
 * elements rather than single ones.
 */
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface IBranchToCheck : ISequenceElementToCheck
    {
        BranchType Type { get; }
        IEnumerable<ISequenceElementToCheck> GetPreceedingElements();
        IEnumerable<ISequenceElementToCheck> GetSucceedingElements();
    }
}
