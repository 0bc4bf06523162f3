/*
 * Produces orderings of the UIds of a diagram tree's parts, wires, references and nodes below a
 * given start node, mostly by filtering one ordered UId sequence that an AllUIdsInZIOrder helper
 * computes. Part orders are cached per start node. For the root node, every known part UId is
 * sorted by its position in that sequence, and a part missing from the sequence raises an
 * exception. Editor order for references starts from the filtered sequence, swaps operand
 * references of move and arithmetic boxes when not in classic LAD, then regroups parameter UIds of
 * call-like nodes by section. Wire editor order is delegated to a helper that is given this
 * class's own ordering and section-sort methods, and all helpers are created on first use and then
 * reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder.FromTreeImpl
{
  //--------------------------------------------------------------------------------------------

  internal class ZIOrderFromTree : ZIOrderFromTreeBase, IFLDZIOrderFromTree
  {
    //------------------------------------------------------------------------------------------

    public ZIOrderFromTree(IFLDTree tree, IFLDNet net, ICompileUnit compileUnit) :
      base(tree, net)
    {
      // Only the compile unit is checked here; the tree and net are handed to the base
      // constructor.
      if (compileUnit == null)
      {
        throw new ArgumentNullException("compileUnit");
      } //if

      m_CompileUnit = compileUnit;
    } //ZIOrderFromTree

    //------------------------------------------------------------------------------------------

    private ICompileUnit CompileUnit
    {
      get { return m_CompileUnit; }
    } //CompileUnit

    //------------------------------------------------------------------------------------------

    private int CompileUnitRefId
    {
      get { return CompileUnit.RefID; }
    } //CompileUnitRefId

    //------------------------------------------------------------------------------------------    

    private Siemens.Welrator.PlcLanguages.Public.BlockInterface.IBLBlockInterface BlockInterface
    {
      // The compile unit's parent must implement IIECPLObject or this cast throws; the block
      // interface is only used to build the error message below.
      get { return ((IIECPLObject)CompileUnit.Parent).BlockInterface; }
    } //BlockInterface

    //------------------------------------------------------------------------------------------    
    private AllUIdsInZIOrder AllUIdsInZIOrder
    {
      // Created on first access and reused, so every ZI-order query shares one helper built from
      // the same tree and net.
      get { return m_AllUIdsInZIOrder ?? (m_AllUIdsInZIOrder = new AllUIdsInZIOrder(Tree, Net)); }
    } //AllUIdsInZIOrder

    //------------------------------------------------------------------------------------------

    private void ThrowExceptionForPartInTheNetButNotInTheTree(int partUId)
    {
      // Building this message reads the compile unit's RefID and its parent's block interface, so
      // those must be available even on the error path.
      throw new ZIOrderFromTreeException(
        string.Format(
          "The Part UID '{0}' is not contained in the Tree of compile unit ID '{1}' in block '{2}'.",
          partUId,
          CompileUnitRefId,
          BlockInterface.ToString()));
    } // ThrowExceptionForPartInTheNetButNotInTheTree
    
    //------------------------------------------------------------------------------------------

    private void SwitchOrderOfOperandReferences(IList<int> referenceUIds, IFLDPart part)
    {
      // Only MoveBoxGate and ArithmeticalGate parts are reordered, and only when the diagram is
      // not classic LAD.
      bool switchOrder = false;
      GateTypeInternal type = part.GateFacade.GateType;
      if (type == GateTypeInternal.MoveBoxGate
        || type == GateTypeInternal.ArithmeticalGate)
      {
        switchOrder = !IsLadClassic();
      }
      if (switchOrder)
      {
        var accessHelper = part.AccessHelper;
        var connections = accessHelper.GetConnections();
        // The input connections are kept in the order GetConnections returns them, and that order
        // decides the order of the wired references passed on.
        var inConnections = connections.Where(a => a.Pin.Direction == PinDirection.Input);
        // Takes the first reference attached to each input wire; a wire with no reference yields
        // null, which is filtered out next.
        var ladDWires = inConnections.Select(a => a.Wire).Select(a => a.AccessHelper.GetReferences().FirstOrDefault());
        var ladDReferences = ladDWires.Where(a => a != null); 
        IList<IFLDReference> wiredReferences = ladDReferences.ToList();
        // The UId list is reordered in place using the references wired to the box inputs.
        SwitchOrderOfUIds(referenceUIds, wiredReferences);
      }
    }//SwitchOrderOfOperandReferences

    //------------------------------------------------------------------------------------------

    private void SortUIdsOfParametersAccordingToSections(IList<int> uIds, IFLDNode node)
    {
      // This algorithm sorts the UIds of the parameters following the section order that they
      // belong to. If the parameters are not connected they will be placed before the VBOX UId.
      if (uIds == null || uIds.Count == 0 || node == null)
      {
        return;
      }

      // Son nodes are sorted first, so parameters of nested call nodes are already grouped before
      // this node moves its own parameters.
      foreach (var son in node.GetSonNodes())
      {
        SortUIdsOfParametersAccordingToSections(uIds, son);
      }

      GateTypeInternal type = node.GateType;
      // These six gate types are handled as parameter calls; any other node only recurses.
      bool isParameterCall = (type == GateTypeInternal.PolymorphicCallBoxGate) ||
                             (type == GateTypeInternal.PolymorphicNoENOCallBoxGate) ||
                             (type == GateTypeInternal.Runtime) ||
                             (type == GateTypeInternal.FieldRead) ||
                             (type == GateTypeInternal.FieldWrite) ||
                             (type == GateTypeInternal.Demux);

      if (isParameterCall)
      {
        IDictionary<string, IFLDNode> sections;
        IList<string> inputs;
        IList<string> outputs;
        // Sorting goes ahead only when the section map and the input and output section name lists
        // could be set up for this node.
        if (InitSortUIdsOfSonsOfLREF(node, out sections, out inputs, out outputs))
        {
          // The powerline is not considered because it could be interleaved between the parameters
          // which leads to issues.
          var powerline = node.Tree.Net.AccessHelper.GetPowerlineWire();
          // For example, with uIds [a, b, c, V] the position starts at 3, just before V.
          var insertPosition = uIds.Count - 1; //insert in front of the VBOX
          IList<int> parameterUIds = new List<int>();

          // sort the inputs
          foreach (string sectionName in inputs)
          {
            // The indexer throws if an input section name has no entry in the section map.
            IFLDNode sectionNode = sections[sectionName];
            var children = (from allUids in GetAllUIdsInZIOrder(sectionNode)
                            where uIds.Contains(allUids)
                            where powerline == null || (allUids != powerline.UId)
                            select allUids).ToList();
            // Children are put in their current list order, so parameters keep their relative
            // order; each comparison scans the list with IndexOf.
            children.Sort((x, y) =>
            {
              var xIndex = uIds.IndexOf(x);
              var yIndex = uIds.IndexOf(y);
              return xIndex - yIndex;
            });
            foreach (int uId in children)
            {
              // Worked example: uIds [r1, x, r2, V] with input children [r1, r2]. r1 is at 0, so
              // the position drops from 3 to 0 and r1 is removed, leaving [x, r2, V]. r2 is then
              // at 1, the position stays 0, and the list becomes [x, V].
              int index = uIds.IndexOf(uId);
              // The position only ever moves forward here, to the earliest input UId met.
              if (index < insertPosition)
              {
                insertPosition = index;
              }
              parameterUIds.Add(uId);
              uIds.Remove(uId);
            }
          }
          if (IsLadClassic())
          {
            //In case of the parameter call an assignments will place to the front of their parameter.
            // There should be just one.
            IFLDWire assignment = node.FldParts.WireSelector(FldPartsVectorType.PartWire);
            if (assignment != null && uIds.Contains(assignment.UId))
            {
              // Removing an assignment that lies before the insert position moves every later UId
              // one step left, so the position is reduced to match.
              if (uIds.IndexOf(assignment.UId) < insertPosition)
              {
                insertPosition -= 1;
              }
              uIds.Remove(assignment.UId);
              // The assignment is placed ahead of all collected input parameters.
              parameterUIds.Insert(0, assignment.UId);
            }
          }

          // sort INOUTs
          foreach (string sectionName in outputs)
          {
            // Output sections are not removed from the list; their UIds only push the insert
            // position to just after the last of them.
            IFLDNode sectionNode = sections[sectionName];
            var children = (from allUids in GetAllUIdsInZIOrder(sectionNode)
                            where uIds.Contains(allUids)
                            where powerline == null || (allUids != powerline.UId)
                            select allUids).ToList();
            foreach (int uId in children)
            {
              int index = uIds.IndexOf(uId);
              // Continuing the example: if x belongs to an output section it is at index 0, which
              // is not below position 0, so the position becomes 1 and the parameters land after
              // x.
              if (index >= insertPosition)
              {
                insertPosition = (index + 1);
              }
            }
          }

          // finally insert all parameter UIds at the insert position calc from above
          foreach (int index in parameterUIds.Reverse())
          {
            // Inserting the reversed list at one fixed index restores the collected order, so the
            // example ends as [x, r1, r2, V].
            uIds.Insert(insertPosition, index);
          }
        }
      } // GateTypeInternal.PolymorphicCallBoxGate
    } // SortUIdsOfParametersAccordingToSections    
    //------------------------------------------------------------------------------------------

    public IEnumerable<int> GetAllUIdsInZIOrder(IFLDNode start)
    {
      // Delegates to the shared helper without checking that the node belongs to this tree.
      return AllUIdsInZIOrder.GetAllUIdsInZIOrder(start); 
    }//GetAllUIdsInZIOrder

    //------------------------------------------------------------------------------------------

    public IEnumerable<int> GetUIdsOfPartsInZIOrder(IFLDNode start)
    {
      // The membership check runs before the cache lookup, so a foreign node is rejected even if
      // it is already cached.
      CheckNodeBelongsToTree(start);

      IEnumerable<int> returnValue;

      // Results are cached per start node, and nothing in this class clears the cache, so later
      // changes to the tree are not reflected in cached orders.
      if (!m_GetUIdsOfPartsInZIOrderCache.TryGetValue(start, out returnValue))
      {
        if (start == start.Tree.Root)
        {
          // The root uses every part key instead of filtering the sequence, so a part in the net
          // that the tree sequence lacks is detected while sorting.
          var uIds = Parts.Keys.ToList();

          // With zero or one part, the sort and its membership check are skipped.
          if (uIds.Count > 1)
          {
            // For the root node the UIds of the parts of the LAD/FBD Tree order by the
            // UIds of AllUIdsInZIOrder
            IList<int> treeUids = GetAllUIdsInZIOrder(start).ToList();

            uIds.Sort((x, y) =>
              {
                int xPos = treeUids.IndexOf(x);
                int yPos = treeUids.IndexOf(y);

                // The comparer throws on the first part UId that has no position in the tree
                // sequence, which aborts the sort.
                if (xPos < 0)
                {
                  ThrowExceptionForPartInTheNetButNotInTheTree(x);
                }

                if (yPos < 0)
                {
                  ThrowExceptionForPartInTheNetButNotInTheTree(y);
                }

                return xPos - yPos;
              });
          }
          returnValue = uIds;
        }
        else
        {
          // Below the root, only UIds that are part keys are kept, in sequence order; ToList fixes
          // the result before it is cached.
          returnValue = GetAllUIdsInZIOrder(start).Where(a => Parts.Keys.Contains(a)).ToList();
        }
        m_GetUIdsOfPartsInZIOrderCache.Add(start, returnValue);
      }

      return returnValue;
    } //GetUIdsOfPartsInZIOrder

    //------------------------------------------------------------------------------------------

    public IEnumerable<int> GetUIdsOfPartsInPowerlineOrder(IFLDNode start)
    {
      // The powerline-order helper is built once on first use, and its result is returned without
      // a membership check here.
      if (m_UIdsOfPartsInPowerlineOrder == null)
      {
        m_UIdsOfPartsInPowerlineOrder = new UIdsOfPartsInPowerlineOrder(Tree, Net);
      }

      return
        m_UIdsOfPartsInPowerlineOrder.GetUIdsOfPartsInPowerlineOrder(start);
    } //GetUIdsOfPartsInPowerlineOrder

    //------------------------------------------------------------------------------------------

    public IEnumerable<IFLDPart> GetPartsInZIOrder(IFLDNode start)
    {
      CheckNodeBelongsToTree(start);

      return GetUIdsOfPartsInZIOrder(start).
        Select(partUid =>
        {
          IFLDPart part;
          // UIds with no matching part become null and are dropped, so the result can be shorter
          // than the UId list; it is re-evaluated lazily on each enumeration.
          if (!Parts.TryGetValue(partUid, out part))
          {
            part = null;
          }
          return part;
        }).Where(a => a != null);
    } //GetPartsInZIOrder

    //------------------------------------------------------------------------------------------

    public IEnumerable<int> GetUIdsOfWiresInZIOrder(IFLDNode start)
    {
      CheckNodeBelongsToTree(start);

      // The filter is lazy and tests each sequence UId against the wire keys.
      return GetAllUIdsInZIOrder(start).Where(a => Wires.Keys.Contains(a));
    } //GetUIdsOfWiresInZIOrder

    //------------------------------------------------------------------------------------------

    public IEnumerable<IFLDWire> GetWiresInZIOrder(IFLDNode start)
    {
      CheckNodeBelongsToTree(start);

      return GetUIdsOfWiresInZIOrder(start).
        Select(wireUid =>
        {
          IFLDWire wire;
          // Wire UIds missing from the map are skipped in the same way as parts.
          if (!Wires.TryGetValue(wireUid, out wire))
          {
            wire = null;
          }
          return wire;
        }).Where(a => a != null);
    } //GetWiresInZIOrder

    //------------------------------------------------------------------------------------------

    public IEnumerable<int> GetUIdsOfReferencesInZIOrder(IFLDNode start)
    {
      CheckNodeBelongsToTree(start);

      // Keeps sequence UIds that are reference keys, in ZI order.
      return GetAllUIdsInZIOrder(start).Where(a => References.Keys.Contains(a));
    } //GetUIdsOfReferencesInZIOrder

    //------------------------------------------------------------------------------------------

    public IEnumerable<IFLDReference> GetReferencesInZIOrder(IFLDNode start)
    {
      CheckNodeBelongsToTree(start);

      return GetUIdsOfReferencesInZIOrder(start).
        Select(referenceUid =>
        {
          IFLDReference reference;
          // Unknown reference UIds map to null and are then filtered out.
          if (!References.TryGetValue(referenceUid, out reference))
          {
            reference = null;
          }
          return reference;
        }).Where(a => a != null);

    } //GetReferencesInZIOrder

    //------------------------------------------------------------------------------------------

    public IEnumerable<int> GetUIdsOfWiresInEditorOrder(IFLDNode start)
    {
      if (m_UIdsOfWiresInEditorOrder == null)
      {
        // The helper receives delegates bound to this instance, so wire editor order reuses this
        // class's ZI orders, its cache and its parameter section sort.
        m_UIdsOfWiresInEditorOrder = new UIdsOfWiresInEditorOrder
          (Tree,
           Net,
           GetUIdsOfWiresInZIOrder,
           GetPartsInZIOrder,
           SortUIdsOfParametersAccordingToSections);
      }

      return
        m_UIdsOfWiresInEditorOrder.GetUIdsOfWiresInEditorOrder(start);
    } //GetUIdsOfWiresInEditorOrder

    //------------------------------------------------------------------------------------------

    public IEnumerable<IFLDWire> GetWiresInEditorOrder(IFLDNode start)
    {
      CheckNodeBelongsToTree(start);

      // Wire UIds in editor order are mapped to wires, skipping unknown ones.
      return GetUIdsOfWiresInEditorOrder(start).
        Select(wireUid =>
        {
          IFLDWire wire;
          if (!Wires.TryGetValue(wireUid, out wire))
          {
            wire = null;
          }
          return wire;
        }).Where(a => a != null);
    } //GetWiresInEditorOrder

    //------------------------------------------------------------------------------------------

    public IEnumerable<int> GetUIdsOfReferencesInEditorOrder(IFLDNode start)
    {
      CheckNodeBelongsToTree(start);
      // Copied into a list because the steps that follow reorder it in place.
      IList<int> uids = GetUIdsOfReferencesInZIOrder(start).ToList();
      foreach (IFLDPart part in GetPartsInZIOrder(start))
      {
        // Parts are visited in ZI order, and each move or arithmetic box may swap its operand
        // references within the shared list.
        SwitchOrderOfOperandReferences(uids, part);
      }// foreach

      // Runs last and recursively from the start node, so section grouping is applied after the
      // operand swaps.
      SortUIdsOfParametersAccordingToSections(uids, start);

      return uids;
    } //GetUIdsOfReferencesInEditorOrder

    //------------------------------------------------------------------------------------------

    public IEnumerable<IFLDReference> GetReferencesInEditorOrder(IFLDNode start)
    {
      CheckNodeBelongsToTree(start);

      // Unlike the wire variant, the references' editor order is computed on each call rather than
      // taken from a cached helper.
      return GetUIdsOfReferencesInEditorOrder(start).
        Select(referenceUid =>
        {
          IFLDReference reference;
          if (!References.TryGetValue(referenceUid, out reference))
          {
            reference = null;
          }
          return reference;
        }).Where(a => a != null);
    } //GetReferencesInEditorOrder

    //------------------------------------------------------------------------------------------

    public IEnumerable<IFLDNode> GetAllNodesInZIOrder(IFLDNode start)
    {
      // Node order comes from the same lazily created helper as the UId order.
      return AllUIdsInZIOrder.GetAllNodesInZIOrder(start);

    }//GetAllNodesInZIOrder

    //------------------------------------------------------------------------------------------

    private ICompileUnit m_CompileUnit;

    //------------------------------------------------------------------------------------------

    private AllUIdsInZIOrder m_AllUIdsInZIOrder;

    //------------------------------------------------------------------------------------------

    private UIdsOfPartsInPowerlineOrder m_UIdsOfPartsInPowerlineOrder;

    //------------------------------------------------------------------------------------------

    private UIdsOfWiresInEditorOrder m_UIdsOfWiresInEditorOrder;

    //------------------------------------------------------------------------------------------

    private IDictionary<IFLDNode, IEnumerable<int>> m_GetUIdsOfPartsInZIOrderCache =
      new PEDictionary<IFLDNode, IEnumerable<int>>();

    //------------------------------------------------------------------------------------------
  } //ZIOrderFromTree
  //--------------------------------------------------------------------------------------------
} //Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder.FromTreeImpl
