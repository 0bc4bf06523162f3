/*
 * Uses CallParser's call parsing and child layout unchanged; the constructor only forwards the
 * gate.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates.CallParsers
{
    internal class FBParser : CallParser
    {
        public FBParser(IFLDCallBoxGate gate) : base(gate)
        {
        }
    }
}
