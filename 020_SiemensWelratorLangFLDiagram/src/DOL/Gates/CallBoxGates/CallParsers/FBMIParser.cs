/*
 * Reuses FBParser's call parsing unchanged, adding only a constructor that passes the gate on.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates.CallParsers
{
    internal class FBMIParser : FBParser
    {
        public FBMIParser(IFLDCallBoxGate gate) : base(gate)
        {
        }
    }
}
