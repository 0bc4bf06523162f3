/*
 * Computes a part's status from its convertible operands, and a pre-gate PartStatusAndRlo from a
 * part and an incoming RLO operand.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    internal interface IICPartStatusCalculator
    {
        IDebugOperand CalculateStatus(IFLDPart part, IList<IConvertibleOperand> operands);
        PartStatusAndRlo CalculatePreGate(IFLDPart part, IDebugOperand rlo);
    }
}
