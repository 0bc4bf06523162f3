/*
 * Exposes the read-only sequence of child instructions of a composite node.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IInstructionComposite
    {
        IEnumerable<IInstruction> Instructions { get;  }
    }
}
