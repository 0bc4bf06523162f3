/*
 * Specialises the extensible binary gate for operations that can fail. OperationCanFail reports
 * true. Part checking for the Add and Mul gate types only requires a minimum connection count in
 * place of the inherited check.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Nodes;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Nodes.InstrNodes;
using Siemens.Welrator.Lang.SwTarget.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ExtensibleGates
{
    internal class ExtensibleCanFailGate : ExtensibleBinaryGate
    {

        public ExtensibleCanFailGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
            // The extensible-input family is already covered by the base constructor; this also
            // gives the LREF two-or-many family the same part selector.
            if ((family.Type == FamilyType.ExtensibleInput) || (family.Type == FamilyType.LREFExtensibleInputTwoOrMany))
                PartSelector = new PartSelectorPartAndNotPart(family.Type);
        }

        public override bool OperationCanFail()
        {
            return true;
        }

        /// <summary>
        /// Weil ADD und MUL eine feste Anzahl von Parametern haben (aka IN4) muss vermieden werden, dass CheckPart1In die Connections "in"..."in4" prüft.
        /// </summary>
        public override bool CheckPart(IFLDPart part)
        {
            if (part == null)
                throw new ArgumentNullException("part");
            // For Add and Mul, a part passes when it has at least five connections and the
            // inherited checks are skipped: four connections fail and six pass. Every other gate
            // type gets the base result.
            bool checkOK = true;

            GateTypeInternal pt = part.GateFacade.GateType;
            if ((pt == GateTypeInternal.Add) || (pt == GateTypeInternal.Mul))
            {
                if (part.Connections.Count < 5) //4 regular Parameters + OS
                    checkOK = false;
            }
            else
            {
                checkOK = base.CheckPart(part);
            }

            return checkOK;
        }
    }
    
}
