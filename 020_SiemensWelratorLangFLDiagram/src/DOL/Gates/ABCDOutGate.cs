/*
 * Box gate variant whose only own behaviour is reporting a fixed node count.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace  Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    class ABCDOutGate : ABCOutGate, IFLDABCDOutGate, IFLDABCOutGate, IFLDEnBoxGate, IFLDBoxGate, IFLDGate
    {
        public ABCDOutGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
        {
        }

        /// <summary>
        /// The partAttributes argument is ignored, so every instance reports six nodes.
        /// </summary>
        public override int NoOfNodes(IFLDPartAttributes partAttributes)
        {
            return 6;
        }
    }
}
