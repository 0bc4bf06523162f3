using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Nodes;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ExtensibleGates
{
    /// <summary>
    /// A calc box should return an error, if the binary operation or function execution fails. As example, the "DIV" instruction can fail, if the divisor is zero. The ENO
    /// fails also, if the s7 cpu has not enough resources to store intermediate values.
    /// </summary>
    internal class CalcBoxGate : ExtensibleCanFailGate, IFLDCalcBoxGate
    {
        public CalcBoxGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
            // Unlike the base classes, a calc box installs this selector for every family type.
            PartSelector = new PartSelectorPartAndNotPart(family.Type);
        }

        /// <summary>
        /// Incomming pins for the param 'in' should be counted to the value of the template-parameter.
        /// </summary>
        /// <param name="part">expanded part</param>
        /// <param name="c">last pin-connection</param>
        /// <returns>the new, last connection</returns>
        public override IFLDPartConnection ExpandManyPins(IFLDPart part, IFLDPartConnection c,
            IFLDPinInstance p)
        {
            if (part == null)
                throw new ArgumentNullException("part");
            if (c == null)
                throw new ArgumentNullException("c");
            if (p == null)
                throw new ArgumentNullException("p");

            // maxParamCount is computed but not read below; the count of pins comes from the
            // part's cardinality value, not from the family's template parameter list.
            int maxParamCount = part.GateFacade.FamilyFacade.TemplateParameterInfo.Length; // include type-template-parameter (like 'ANY16')
            int countOfInputNames = 0;

            // The loop runs from 1, so a cardinality of 3 adds numbered pins 1, 2 and 3 under the
            // same pin name; a cardinality of 0 adds none and returns the incoming connection
            // unchanged.
            countOfInputNames = part.GetCardinalityTemplateValue(p.TemplateReferenceCardinality);
            for (int i = 1; i <= countOfInputNames; i++)
            {
                c = new Connection(
                    new NumberedPinID(p.UId.Name, i)
                        );
                part.Connections.Add(c);
                // The connection is added to the part's list before it is bound to the part and
                // pin; each pass overwrites c, so the method returns the last numbered connection.
                c.Set(part, p);
            }
            return c;
        }

        public override IFLDPart CreatePart(IFLDNet net, int iPart)
        {
            CalcPart part = new CalcPart(iPart);

            part.Net = net;
            net.Parts.Add(part);
            part.Gate = this;
            part.PartAttributes = NewPartAttributes(net, iPart);
            return part;
        }
        public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
        {
            return new CalcPartAttributes(net, this);
        }

        public override ErrorMessage CheckNode(IFLDNode current)
        {
            return base.CheckNode(current);
        }

        protected override bool NodeCountOK(IFLDNode parent, int nSon)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            if (parent.Part == null)
            {
                throw new ArgumentException("parent.Part can't be null!", "parent");
            }
            int cardinality;
            IFLDPart part = parent.Part;
            // The result of TryGetSingleCard is ignored, so when no single cardinality is found
            // the checks below run with whatever value it leaves in cardinality.
            part.TryGetSingleCard(out cardinality);
            int templateParameterCount = part.Connections.Count;
            if (nSon < 3) return false;
            // With cardinality 2 the part must hold 5 connections and the node 4 sons; the nSon
            // check above rejects any node with fewer than 3 sons first.
            if (cardinality + 3 != templateParameterCount) return false;
            if (cardinality + 2 != nSon) return false;
            return true;
        }

    }
}
