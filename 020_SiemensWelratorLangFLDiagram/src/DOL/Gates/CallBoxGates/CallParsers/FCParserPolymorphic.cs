/*
 * Changes only FCParser's child layout: the EN input is the first child, and there is one
 * parameter fewer than there are children.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates.CallParsers
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

    internal class FCParserPolymorphic : FCParser
    {
        public FCParserPolymorphic(IFLDCallBoxGate gate) : base(gate)
        {

        }

        protected override int Sons(IFLDNode current)
        {
            return current.CountSons() - 1;
        }
        protected override IFLDNode GetInputNode(IFLDNode current)
        {
            return current.First;
        }

        protected override IFLDNode FirstFormalParam(IFLDNode current, bool bHasEN)
        {
            // With EN the parameters start at the second child, without it at the first; for
            // example, four children give three parameters.
            return bHasEN ? current.First.Right : current.First;
        }

    }
}
