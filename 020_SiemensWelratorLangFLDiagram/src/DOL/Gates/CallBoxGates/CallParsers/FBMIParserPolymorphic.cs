/*
 * Inherits all call parsing from FBMIParser, and so from FBParser; its constructor only forwards
 * the gate.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates.CallParsers
{
    internal class FBMIParserPolymorphic : FBMIParser
    {
        public FBMIParserPolymorphic(IFLDCallBoxGate gate) : base(gate)
        {
        }
    }
}
