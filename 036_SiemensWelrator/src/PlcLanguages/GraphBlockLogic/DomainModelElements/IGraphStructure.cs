/*
 * Holds a block's list of sequences; AddSequence creates and returns one.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IGraphStructure
    {
        IList<ISequence> Sequences { get; }

        ISequence AddSequence();
    }
}
