/*
 * Adds nothing to the enable gate except a constructor that picks the part selector by family
 * type.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Nodes;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Nodes.InstrNodes;
using Siemens.Welrator.Lang.SwTarget.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ExtensibleGates
{
    internal class ExtensiblePlusGate : ExtensibleEnGate
    {

        public ExtensiblePlusGate(IFLDFamily family, GateTypeInternal type) : base(family,type)
        {
            // Only the extensible-input and LREF two-or-many families get this selector; for every
            // other family the base constructor's choice stays.
            if ((family.Type == FamilyType.ExtensibleInput) || (family.Type == FamilyType.LREFExtensibleInputTwoOrMany))
                PartSelector = new PartSelectorPartAndNotPart(family.Type);
        }

    }
}
