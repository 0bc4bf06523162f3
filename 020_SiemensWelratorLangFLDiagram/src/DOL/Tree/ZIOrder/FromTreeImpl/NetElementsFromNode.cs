/*
 * Collects the first reference of a node, its part and negation part, and the wire attached to
 * each of the three. A wire equal to one already taken is cleared, so each of the three wire
 * properties holds a distinct wire or null. Powerline wires are also cleared unless the caller
 * asks for them to be kept as wires.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder.FromTreeImpl
{
  internal class NetElementsFromNode
  {
    private readonly IFLDNode m_Node;

    public NetElementsFromNode(IFLDNode node, bool returnPowerlineAsWire = false)
    {
      m_Node = node ?? throw new ArgumentNullException(nameof(node));
      // Null when the node's reference list is empty.
      Reference = ((IEnumerable<IFLDReference>)node.FldParts.ReferenceList).FirstOrDefault<IFLDReference>();
      ReferenceWire = node.FldParts.WireSelector(FldPartsVectorType.ReferenceWire);
      Part = node.FldParts.PartSelector(FldPartsVectorType.PartWire);
      PartWire = node.FldParts.WireSelector(FldPartsVectorType.PartWire);
      NegationPart = node.FldParts.PartSelector(FldPartsVectorType.NegationPartWire);
      NegationPartWire = node.FldParts.WireSelector(FldPartsVectorType.NegationPartWire);
      // Duplicates are checked in this order, so the reference wire always keeps a shared wire,
      // then the part wire; the negation part wire is checked against both.
      if (PartWire == ReferenceWire)
        PartWire = (IFLDWire)null;
      if (NegationPartWire == PartWire)
        NegationPartWire = (IFLDWire)null;
      if (ReferenceWire == NegationPartWire)
        NegationPartWire = (IFLDWire)null;
      // Past this point any wire flagged as a powerline becomes null, so callers see only ordinary
      // wires.
      if (returnPowerlineAsWire)
        return;
      if (ReferenceWire != null && ReferenceWire.Powerline)
        ReferenceWire = (IFLDWire)null;
      if (PartWire != null && PartWire.Powerline)
        PartWire = (IFLDWire)null;
      if (NegationPartWire == null || !NegationPartWire.Powerline)
        return;
      NegationPartWire = (IFLDWire)null;
    }

    public IFLDReference Reference { get; }

    public IFLDWire ReferenceWire { get; }

    public IFLDPart Part { get; }

    public IFLDWire PartWire { get; }

    public IFLDPart NegationPart { get; }

    public IFLDWire NegationPartWire { get; }
  }
}
