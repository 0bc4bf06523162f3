/*
 * Gate for move instructions. Its constructor installs part and wire selectors for every family
 * type. Its node sanity check is obtained from the factory's move-gate check.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ExtensibleGates
{
    internal class MoveGate : ExtensibleOutGate
    {
        public MoveGate(IFLDFamily family, GateTypeInternal type) : base(family,type)
        {
            if (family == null) throw new ArgumentNullException("family");
            // Unlike the other extensible gates here, both selectors are set for any family type,
            // not only for chosen ones.
            PartSelector = new PartSelectorPartAndNotPart(family.Type);
            WireSelector = new WireSelectorWireAndNotWire(family.Type);
        }

        
        /// <summary>
        /// When needed, please overwrite this method in child-classes
        /// </summary>
        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            // A null factory is rejected before any check is requested.
            if (factory == null)
                throw new ArgumentNullException("factory");
            return factory.GetMoveGateCheck();
        }
    }
}
