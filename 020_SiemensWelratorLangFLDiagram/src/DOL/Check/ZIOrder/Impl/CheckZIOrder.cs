using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.CheckInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.ZIOrderInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Impl
{
  /// <summary>
  /// Checks and repairs the order of parts in the network part list and of part connections on each
  /// wire against the order computed by the dependency; one instance serves exactly one Check or
  /// Repair call because results and caches are kept per instance.
  /// </summary>
  class CheckZIOrder
  {
    public static IZICheckResult Check(IZIOrderDependency dependency)
    {
      var checker = new CheckZIOrder(dependency);
      checker.Check();
      return checker.Result;
    }

    /// <summary>
    /// Repair skips the comparison against the current order and the rung border check, and goes
    /// straight to comparing against the expected order and fixing; true means no mismatch was left
    /// unfixed.
    /// </summary>
    public static bool Repair(IZIOrderDependency dependency)
    {
      var checker = new CheckZIOrder(dependency);
      checker.Repair();
      return checker.Result.Error == false;
    }

    /// <summary>
    /// The constructor is private so an instance is only reachable through the static Check and
    /// Repair entry points.
    /// </summary>
    CheckZIOrder(IZIOrderDependency dependency)
    {
      if (dependency == null)
      {
        throw new ArgumentNullException("dependency");
      }
      this.m_Dependency = dependency;
    }

    #region Collect values from dependency

    /// <summary>
    /// The wire sequence is enumerated more than once per call (mismatch search, powerline lookup),
    /// so the dependency has to return a stable list, not a one-shot enumeration.
    /// </summary>
    private IEnumerable<IFLDWire> Wires
    {
      get
      {
        // return value must be immutablelist!
        return this.m_Dependency.Wires;
      }
    }

    private IFLDNode Root
    {
      get
      {
        return this.m_Dependency.Root;
      }
    }

    /// <summary>
    /// Parts is sorted in place by FixZIOrderInParts, so the dictionary returned here must support
    /// Sort and must be the live network part list for the repair to take effect.
    /// </summary>
    private IFLDDictionary<int, IFLDPart> Parts
    {
      get
      {
        // return value must be IMutableList, because we sort parts!
        return this.m_Dependency.Parts;
      }
    }

    private bool FixZIOrderIfPossible
    {
      get
      {
        return this.m_Dependency.FixZIOrderIfPossible;
      }
    }

    #endregion

    #region Internal method result

    ZICheckResult Result
    {
      get
      {
        return this.m_Result;
      }
    }

    private bool SortPartsConnectedToORWire
    {
      get
      {
        return this.m_Dependency.SortPartsConnectedToORWire;
      }
    }

    private bool SortORInTABWire
    {
      get
      {
        return this.m_Dependency.SortORInTABWire;
      }
    }

    /// <summary>
    /// The internal routing state.
    /// If sorting is done the flag will be set to false.
    /// It is not possible to sort all parts or wires. In this case "Routed" will be still true.
    /// </summary>
    private bool Routed
    {
      get
      {
        return this.m_Dependency.Routed;
      }
      set
      {
        this.m_Dependency.Routed = value;
      }
    }

    #endregion

    #region internal per call values

    private IList<int> m_TabWireUIds;
    private readonly IZIOrderDependency m_Dependency;
    private readonly ZICheckResult m_Result = new ZICheckResult();

    /// <summary>
    /// Rung infos are built lazily on first access and then reused for the whole call; any later
    /// change to the tree during the same call is not reflected.
    /// </summary>
    private RungInfoList m_RungInfos;
    private RungInfoList RungInfos
    {
      get
      {
        if (this.m_RungInfos == null)
        {
          this.m_RungInfos = RungInfoList.GetRungInfoListForNetwork(Root);
        }
        return this.m_RungInfos;
      }
    }

    #endregion

    #region Check in fillByte

    private IList<IFLDWire> DoesZIOrderOfConnectionsAndPartsMatch()
    {
      IList<IFLDWire> wires = null;

      foreach (var wire in this.GetWiresBetweenParts())
      {
        var partsOfWireBetweenParts = GetPartsFromWire(wire);
        var partUIdToCurrentZIIndex = CheckZIOrder.GetPartToZIIndexDict(partsOfWireBetweenParts);

        // A wire is suspicious when the part list indices of its connected parts, taken in
        // connection order, ever decrease; equal indices still count as ordered.
        bool wrongZISortingInWire = (PartsAndZIIndexMatch(partsOfWireBetweenParts, partUIdToCurrentZIIndex) == false);
        if (wrongZISortingInWire)
        {
          // A second chance is given to long wires with exactly one out part, which may legally
          // come first; only if the wire is still unordered after that is it reported.
          wrongZISortingInWire = CheckZIOrderMatchesForLongWireWhenOutPartIsFirstPart(wire, partsOfWireBetweenParts, partUIdToCurrentZIIndex);
        }

        if (wrongZISortingInWire)
        {
          if (wires == null)
          {
            wires = new List<IFLDWire>();
          }
          // Contains keeps the result free of duplicates even if the same wire is enumerated
          // twice.
          if (wires.Contains(wire) == false)
          {
            wires.Add(wire);
          }
        }
      }

      // Returns null rather than an empty list when every wire is ordered; callers test for null.
      return wires;
    }

    /// <summary>
    /// Long wires from the "out" line to a part are a special case and are checked here.
    ///            collecting the contact(s) and the wire of ^(1 .. n):
    ///            1  |--(x1, (outpin)       (var z1.PartIndexInNetPartList could be 1 and the range of the out line 2..n. 
    ///    +----|--(x2, (outpin)              ^x1, x2 and Out are in one wire --> error
    ///    |                        +--+         ^x2 and z1 are not in the same wire and the z1.PartIndexInNetPartList is smaller than Out(Line) --> error is only allow open end parts
    ///    +----------------|  |---+  =Out
    /// Wires of IncludeTagIncludeCoil are never sorted (and never in CoilIncludeTag)
    /// The to smallest ZIValue of x1, x2 and Z1 must be greater then the Hi of the wires which include the part.
    /// </summary>
    /// <param name="wireBetweenParts"></param>
    /// <param name="partsInWireBetweenParts"></param>
    /// <param name="partToZIIndex">PartUId -> ZIOrder</param>
    /// <returns>true if the zi-order is invalid</returns>
    private static bool CheckZIOrderMatchesForLongWireWhenOutPartIsFirstPart(IFLDWire wireBetweenParts, IList<IFLDPart> partsInWireBetweenParts, IDictionary<IFLDPart, int> partToZIIndex)
    {
      // The result is true when the order is invalid; it stays true for wires that are not long or
      // do not have exactly one out part, so those keep their mismatch.
      bool isValid = true;

      if (CheckZIOrder.IsLongWireButNotPowerline(wireBetweenParts) == true)
      {
        // get all parts with type of pin == out (!= openBranchEnd!):
        var outPartConnections = wireBetweenParts.AccessHelper.GetPartConnections().Where(con => (con.Part != null) && (con.Pin.Dir == PinDirection.Out)).ToList();
        var outPartCount = outPartConnections.Count;
        if (outPartCount == 1)
        {
          // case "only one out part" could be an indicator that the wire is realy sorted different then the parts

          // check if it is not valid when the z- indices of the out part is set to smaller then all other parts
          var outPart = outPartConnections[0].Part;
          // The dictionary is shared with the caller and is modified here; -1 is lower than any
          // part list index, so the out part is treated as if it came first. For example, indices
          // 5, 2, 3 with the first part as out part become -1, 2, 3, which is ordered.
          partToZIIndex[outPart] = -1; /* < all other indices of part are "greater".*/
          isValid = (CheckZIOrder.PartsAndZIIndexMatch(partsInWireBetweenParts, partToZIIndex) == false);
        }
      }
      return isValid;
    }

    private static bool PartsAndZIIndexMatch(IList<IFLDPart> partsInWireBetweenParts, IDictionary<IFLDPart, int> partToZIIndex)
    {
      bool invalidSorting = false;
      // int.MinValue as the start means the first part is never flagged; after a drop the last
      // index is not updated, so 3, 1, 2 is flagged once and 2 is still compared against 3.
      int lastZIIndex = int.MinValue;
      foreach (var part in partsInWireBetweenParts)
      {
        int zIndex = partToZIIndex[part];
        if (zIndex < lastZIIndex)
        {
          invalidSorting = true;
        }
        else
        {
          lastZIIndex = zIndex;
        }
      }
      return (invalidSorting == false);
    }

    private static IDictionary<IFLDPart, int> GetPartToZIIndexDict(IList<IFLDPart> partsInWireBetweenParts)
    {
      IDictionary<IFLDPart, int> partToZIIndex = new Dictionary<IFLDPart, int>();
      foreach (var part in partsInWireBetweenParts)
      {
        // Add throws on a duplicate key, so the parts list must be distinct; GetPartsFromWire
        // guarantees that with Distinct.
        partToZIIndex.Add(part, part.PartIndexInNetPartsList);
      }
      return partToZIIndex;
    }

    private static IList<IFLDPart> GetPartsFromWire(IFLDWire wireBetweenParts)
    {
      // Connections without a part are open branch ends and are left out; Distinct keeps the first
      // occurrence so the connection order is kept.
      return wireBetweenParts.AccessHelper.GetPartConnections()
           .Where(con => con.Part != null) /* all connections with parts attached*/
           .Select(con => con.Part)        /* get the parts from the connections */
           .Distinct().ToList();           /* select distinct parts */
    }

    private IEnumerable<IFLDWire> GetWiresBetweenParts()
    {
      foreach (var wire in this.Wires)
      {
        if (CheckZIOrder.IsWireBetweenParts(wire))
        {
          yield return wire;
        }
      }
    }

    /// <summary>
    /// A wire in a FLD is between parts when there are at least two part connections or it is a powerline connection.
    /// </summary>
    /// <param name="wire"></param>
    /// <returns></returns>
    private static bool IsWireBetweenParts(IFLDWire wire)
    {
      bool result = false;
      // Only connections to parts are counted here, while IsLongWireButNotPowerline counts all
      // connections, including open branch ends.
      var idx = wire.AccessHelper.GetPartConnections().Count();         // get all parts with type of pin != openBranchEnd!
      if (idx >= 2)
      {
        result = true;
      }
      else if (wire.Powerline)
      {
        // well powerline is between part wire because the powerline "exists" also for openbranchEnds, it does not necessaryly connect a part!
        result = true;
      }

      return result;
    }

    #endregion

    #region Test with help of mismatch informations

    /// <summary>
    /// A problem in the powerline that cannot be fixed is an error.
    /// A problem in an "OR" wire is only an error when parts connected to OR wires must not be sorted.
    /// A problem in the other long wires is an error when it cannot be fixed.
    /// </summary>
    /// <param name="zIOrderOfConnectionsAndPartsDoesNotMatchInWires"></param>
    /// <returns></returns>
    private bool MismatchIsInLongWireOrPowerline(IList<IFLDWire> zIOrderOfConnectionsAndPartsDoesNotMatchInWires)
    {
      // Stops at the first wire that counts as an error; wires that match none of the branches,
      // such as short non-powerline wires, are never an error here.
      bool error = false;

      if (zIOrderOfConnectionsAndPartsDoesNotMatchInWires != null)
      {
        var partUIdToCurrentZIIndex = this.GetPartUIdToCurrentZIIndexDict();

        foreach (var wireBetweenParts in zIOrderOfConnectionsAndPartsDoesNotMatchInWires)
        {
          if (wireBetweenParts.Powerline == true)
          {
            // Powerline has no special case
            if (this.MismatchIsInPowerlineAndCantBeFixed(wireBetweenParts, partUIdToCurrentZIIndex))
            {
              // the powerline cannot be sorted by different indices or the powerline is not sorted correctly and cannot be fixed_
              error = true;
              break;
            }
          }
          else if (this.IsOrWire(wireBetweenParts))
          {
            // ORWire (long wire which is not a TABWire)
            if (this.SortPartsConnectedToORWire == false)
            {
              //  a mismatch in an or wire is an error when SortPartsConnectedToORWire is false
              error = true;
              break;
            }
          }
          else if (CheckZIOrder.IsLongWireButNotPowerline(wireBetweenParts) == true)
          {
            // it is a long wire, but neither Powerline nor OR,
            // so it could be a TAB-wire (or another special wire) which might not be sortable
            if (this.SortORInTABWire == false || this.MismatchIsInTABAndCantBeFixed(wireBetweenParts, partUIdToCurrentZIIndex))
            {
              // the TABWire cannot be sorted with a different sorting than the parts
              error = true;
              break;
            }
          }
        }
      }
      return error;
    }

    private bool IsOrWire(IFLDWire wireBetweenParts)
    {
      bool isOrWire = CheckZIOrder.IsLongWireButNotPowerline(wireBetweenParts);
      if (isOrWire)
      {
        isOrWire = (this.IsTABWire(wireBetweenParts) == false);
      }
      return isOrWire;
    }

    /// <summary>
    /// Determines the WireUId to identify the "TAB" wire.
    /// </summary>
    /// <param name="wireBetweenParts"></param>
    /// <returns>True if the given wire is a "TAB" wire.</returns>
    private bool IsTABWire(IFLDWire wireBetweenParts)
    {
      bool isTABWire = false;
      if (CheckZIOrder.IsLongWireButNotPowerline(wireBetweenParts) == true)
      {
        // The TAB wire id list is collected once per instance and reused for every wire.
        var tabWireUIds = this.CollectTABWireUIdsFromTree();
        if (tabWireUIds != null)
        {
          // it is sure that we have a tree, when we get a wire as param so we do not need to check the "Root"-node.
          isTABWire = tabWireUIds.Contains(wireBetweenParts.UId);
        }
      }
      return isTABWire;
    }

    private IList<int> CollectTABWireUIdsFromTree()
    {
      if (this.m_TabWireUIds == null)
      {
        this.m_TabWireUIds = new List<int>();
        if (Root != null)
        {
          CheckZIOrder.CollectTABWireUId(this.m_TabWireUIds, Root);
        }
      }
      return this.m_TabWireUIds;
    }

    private static void CollectTABWireUId(IList<int> tabWireUIds, IFLDNode node)
    {
      if (tabWireUIds == null)
      {
        throw new ArgumentNullException("tabWireUIds");
      }
      // Descending stops at the first node that is neither Tab nor MultiRungRoot, so only TAB
      // wires reachable through a chain of such nodes from the root are collected.
      if ((node.GateType != GateTypeInternal.Tab) && (node.GateType != GateTypeInternal.MultiRungRoot))
      {
        // it is new v3 functionality so we can stop adding, further tab wires could be added for complicated colonnated nets
        return;
      }

      if (node.GateType == GateTypeInternal.Tab)
      {
        var wire = node.FldParts.WireSelector(FldPartsVectorType.PartWire);
        if (wire != null && tabWireUIds.Contains(wire.UId) == false)
        {
          tabWireUIds.Add(wire.UId);
        }
      }

      foreach (var son in node.GetSonNodes())
      {
        CheckZIOrder.CollectTABWireUId(tabWireUIds, son);
      }
    }

    /// <summary>
    /// A wire is a long wire when it has more then two connections and is not a powerline.
    /// Note: A TABWire is also a long wire. It is the caller's choice how to handle TABWires.
    /// </summary>
    /// <param name="wireBetweenParts"></param>
    /// <returns></returns>
    private static bool IsLongWireButNotPowerline(IFLDWire wireBetweenParts)
    {
      bool result = false;
      // more than two connections means a long wire
      if (wireBetweenParts.AccessHelper.ConnectionCount > 2 && wireBetweenParts.Powerline == false)
      {
        result = true;
      }
      return result;
    }


    /// <summary>
    /// Collect all current Zi Indices into a dictionary.
    /// </summary>
    /// <returns>Dictionary of part UId to current ZI index.</returns>
    private IDictionary<int, int> GetPartUIdToCurrentZIIndexDict()
    {
      // Add throws if two parts share a UId, so part UIds must be unique within the network.
      IDictionary<int, int> partUIdToCurrentZIIndex = new Dictionary<int, int>(Parts.Count);
      foreach (var part in Parts.Values)
      {
        partUIdToCurrentZIIndex.Add(part.UId, part.PartIndexInNetPartsList);
      }
      return partUIdToCurrentZIIndex;
    }


    private bool MismatchIsInPowerlineAndCantBeFixed(IFLDWire powerline, IDictionary<int, int> partUIdToCurrentZIIndex)
    {
      var mm = new MismatchInMultiRungWire(partUIdToCurrentZIIndex, this.IsMultiRungNetwork());
      return mm.MismatchIsInPowerlineAndCantBeFixed(RungInfos, powerline);
    }

    private bool MismatchIsInTABAndCantBeFixed(IFLDWire tab, IDictionary<int, int> partUIdToCurrentZIIndex)
    {
      var mm = new MismatchInMultiRungWire(partUIdToCurrentZIIndex, this.IsMultiRungNetwork());
      return mm.MismatchIsInTABAndCantBeFixed(tab, this.Root);
    }

    private IList<int> GetUIdsOfPartsInZIOrder(IFLDNode start)
    {
      // A null order from the dependency is treated as an empty list so callers never need a null
      // check.
      return (this.m_Dependency.GetUIdsOfPartsInZIOrder(start) ?? new List<int>(0));
    }

    #endregion

    #region Check against default/expecation

    #region Down: IDictionary<K,V>

    /// <summary>
    /// Expected ZI order in list to current ZI index in part.
    /// </summary>
    /// <param name="partUIdOrderExpected"></param>
    /// <returns></returns>
    private static IDictionary<int, int> GetPartUIdToExpectedZIIndex(IList<int> partUIdOrderExpected)
    {
      // Maps each UId to its position in the expected order; for example the order 7, 3, 9 gives 7
      // to 0, 3 to 1, 9 to 2. A UId listed twice makes Add throw.
      IDictionary<int, int> partUIdToExpectedZIIndex = new Dictionary<int, int>(partUIdOrderExpected.Count);
      for (int i = 0; i < partUIdOrderExpected.Count; i++)
      {
        partUIdToExpectedZIIndex.Add(partUIdOrderExpected[i], i);
      }
      return partUIdToExpectedZIIndex;
    }

    #endregion

    private IList<IFLDPart> DoesZIOrderOfPartsMatchExpectation(IDictionary<int, int> partUIdToExpectedZIIndex)
    {
      IList<IFLDPart> partsWithZIMismatch = null;

      foreach (var part in Parts.Values)
      {
        // Every part in the network must appear in the expected order, otherwise the dictionary
        // lookup throws KeyNotFoundException.
        int expectedIdx = partUIdToExpectedZIIndex[part.UId];
        int currentZIIdx = part.PartIndexInNetPartsList;

        if (expectedIdx != currentZIIdx)
        {
          if (partsWithZIMismatch == null)
          {
            partsWithZIMismatch = new List<IFLDPart>();
          }
          partsWithZIMismatch.Add(part);
        }
      }
      return partsWithZIMismatch;
    }

    private IList<IFLDWire> DoesZIOrderOfConnectionsMatchExpectation(IDictionary<int, int> partUIdToExpectedZIIndex, IDictionary<int, int> partUIdToExpectedPowerlineIndex)
    {
      IList<IFLDWire> wires = null;

      foreach (var wire in this.GetWiresBetweenParts())
      {
        // Powerline connections are checked against the powerline order; all other wires are
        // checked against the general order.
        var expectedZIIdxDict = (wire.Powerline) ? partUIdToExpectedPowerlineIndex : partUIdToExpectedZIIndex;

        // Starting at 0 is enough because expected indices are list positions and never negative.
        int lastZIIdx = 0; /* Minimum because zIIndices should be strict monotonically increasing or at least monotonically increasing.*/
        foreach (var pCon in wire.AccessHelper.GetPartConnections())
        {
          if (pCon.Part != null)
          {
            int partUId = pCon.Part.UId;
            int expectedZIIdx = expectedZIIdxDict[partUId];
            /* Depending on the MismatchInMultiRungWire parts could have gaps*/
            if (expectedZIIdx < lastZIIdx)
            {
              if (wires == null)
              {
                wires = new List<IFLDWire>();
              }
              // A wire is added at its first decreasing step only, so the list holds each wire
              // once.
              wires.Add(wire);
              break;
            }
            else
            {
              lastZIIdx = expectedZIIdx;
            }
          }
        }
      }

      return wires;
    }

    #endregion

    #region Fix: Sort depending on a mismatched parts/wires list

    private void FixZIOrderInParts(IDictionary<int, int> partUIdToExpectedZIIndex)
    {
      if (FixZIOrderIfPossible && Result.PartMismatchesAgainstExpected.Any())
      {
        // Sorts by expected position; subtraction cannot overflow because both values are list
        // positions.
        Parts.Sort((xPart, yPart) =>
        {
          int xPartIdx = partUIdToExpectedZIIndex[xPart.UId];
          int yPartIdx = partUIdToExpectedZIIndex[yPart.UId];

          return xPartIdx - yPartIdx; /* sort ascending */
        });

        // Fixed mismatches are copied before clearing, so the result shows what was repaired and
        // no longer lists it as open.
        this.Result.AddPartMismatchesAgainstExpectedFixed(Result.PartMismatchesAgainstExpected);
        Result.ClearPartMismatchesAgainstExpected();
      }
    }

    private void FixZIOrderInWires(IDictionary<int, int> partUIdToExpectedZIIndex, IDictionary<int, int> partUIdToExpectedPowerlineIndex)
    {
      if (FixZIOrderIfPossible && Result.WireMismatchesAgainstExpected.Any())
      {
        // The copy is needed because RemoveWireMismatchesAgainstExpected changes the list being
        // iterated.
        foreach (var wire in Result.WireMismatchesAgainstExpected.ToList() /* we modify the list we iterate on, that's why we copy it explicitly */)
        {
          if (ConnectionOfWireCanBeSorted(wire, partUIdToExpectedPowerlineIndex))
          {
            var partUIdToExpectedIndex = wire.Powerline ? partUIdToExpectedPowerlineIndex : partUIdToExpectedZIIndex;
            wire.Connections.Sort((xWCon, yWCon) =>
            {
              var xPCon = xWCon as IFLDPartConnection;
              var yPCon = yWCon as IFLDPartConnection;
              // Connections that are not part connections compare as equal to everything;
              // ContainsOpenbranchConnection has already excluded wires with open branch ends, so
              // the sort sees only part connections.
              if (xPCon == null || yPCon == null)
              {
                return 0;
              }
              else
              {
                int xPartIdx = partUIdToExpectedIndex[xPCon.Part.UId];
                int yPartIdx = partUIdToExpectedIndex[yPCon.Part.UId];

                return xPartIdx - yPartIdx; /* sort ascending */
              }
            });

            Result.AddWireMismatchesAgainstExpectedFixed(wire);
            Result.RemoveWireMismatchesAgainstExpected(wire);
          }
        }
      }
    }

    private bool ConnectionOfWireCanBeSorted(IFLDWire wire, IDictionary<int, int> partUIdToExpectedPowerlineIndex)
    {
      // Wires that have references or open branch ends are never re-sorted and stay in the
      // mismatch list, which turns into an error later.
      if (wire.AccessHelper.GetReferences().Any())
      {
        return false;
      }
      if (ContainsOpenbranchConnection(wire))
      {
        return false;
      }
      if (wire.Powerline && this.MismatchIsInPowerlineAndCantBeFixed(wire, partUIdToExpectedPowerlineIndex))
      {
        return false;
      }
      return true;
    }

    private void FindZIMismatchesAgainstExpectation(IDictionary<int, int> partUIdToExpectedZIIndex, IDictionary<int, int> partUIdToExpectedPowerlineIndex)
    {
      Result.AddPartMismatchesAgainstExpected(DoesZIOrderOfPartsMatchExpectation(partUIdToExpectedZIIndex));
      Result.AddWireMismatchesAgainstExpected(DoesZIOrderOfConnectionsMatchExpectation(partUIdToExpectedZIIndex, partUIdToExpectedPowerlineIndex));
    }

    private void FixZIOrder(IDictionary<int, int> partUIdToExpectedZIIndex, IDictionary<int, int> partUIdToExpectedPowerlineIndex)
    {
      if (FixZIOrderIfPossible)
      {
        FixZIOrderInParts(partUIdToExpectedZIIndex);

        FixZIOrderInWires(partUIdToExpectedZIIndex, partUIdToExpectedPowerlineIndex);

        if (Result.PartMismatchesAgainstExpectedFixed.Any() || Result.WireMismatchesAgainstExpectedFixed.Any())
        {
          // Any fix changes the part or connection order, so the network is marked for re-layout;
          // if nothing was fixed, Routed keeps its value.
          Routed = false;
        }
      }
    }

    private static bool ContainsOpenbranchConnection(IFLDWire wire)
    {
      bool pinOpenBranchFound = false;
      foreach (var wireConn in wire.AccessHelper.GetPartConnections())
      {
        // check this without using PinDirection:
        if (wireConn.Part == null)
        {
          pinOpenBranchFound = true;
        }
      }
      return pinOpenBranchFound;
    }
    #endregion

    private void CheckSortingAcrossRungBordersInParts()
    {
      // Parts of one rung must be contiguous in the part list; returning to a rung that was seen
      // earlier marks the part and sets the error.
      if ((Parts.Count > 1) && this.IsMultiRungNetwork())
      {
        var partUIdToRungNumber = RungInfos.PartUIdToRungNumber;

        // The first part's rung is the starting rung, so the first iteration never reports
        // anything.
        int currentRungNumber = partUIdToRungNumber[Parts.Values.First().UId];
        var actualRungs = new List<int>();
        foreach (var curPart in Parts.Values)
        {
          int newRungNumber = partUIdToRungNumber[curPart.UId];
          if (newRungNumber != currentRungNumber)
          {
            // the new rung is different fromthe current rung, check whether the new rung has been seen before
            if (actualRungs.Contains(newRungNumber))
            {
              Result.AddPartInDifferentRung(curPart);
              Result.Error = true;
            }
          }
          if (actualRungs.Contains(newRungNumber) == false)
          {
            actualRungs.Add(newRungNumber);
          }
          currentRungNumber = newRungNumber;
        }
      }
    }

    /// <summary>
    /// Finds out whether the underlying FLD is a multirung network at all.
    /// </summary>
    private bool IsMultiRungNetwork()
    {
      var root = Root;
      var isMultiRung = (root != null) && (root.GateType == GateTypeInternal.MultiRungRoot);
      return isMultiRung;
    }

    private void FindZIMismatchesAgainstCurrent()
    {
      // Only mismatches that MismatchIsInLongWireOrPowerline treats as errors are recorded;
      // tolerated ones are dropped entirely.
      var wires = DoesZIOrderOfConnectionsAndPartsMatch();
      if (this.MismatchIsInLongWireOrPowerline(wires) == true)
      {
        this.Result.AddWireMismatchesAgainstCurrent(wires);
        this.Result.Error = true;
      }
    }

    private IList<int> GetUIdsOfPartsInPowerlineOrder(IFLDNode start)
    {
      return (this.m_Dependency.GetUIdsOfPartsInPowerlineOrder(start) ?? new List<int>(0));
    }

    #region Framework

    /// <summary>
    /// Checks the ZI order among parts and wires as well as the powerline and fixes it where possible.
    /// </summary>
    private void Check()
    {
      this.FindZIMismatchesAgainstCurrent();

      this.CheckSortingAcrossRungBordersInParts();

      // The expected order is only checked and fixed when the network is consistent with its
      // current order and its rungs are contiguous.
      if (this.Result.Error == false)
      {
        this.CheckAndFixZIMismatches(); // this step handles parts and connections
      }

      this.AddSortedUIdListsToResult();
    }

    private void AddSortedUIdListsToResult()
    {
      // The order lists are filled in only when something is wrong or was changed, so callers have
      // a reference order in those cases.
      if (Result.Error || Result.ZIOrderContentHasBeenFixed())
      {
        // add ZI order list:
        Result.UIdsOfPartsInZIOrder = this.GetUIdsOfPartsInZIOrder(Root);

        // add powerline connection order:
        var anyRoute = Wires.Where(a => a.Powerline).Where(a => a.AccessHelper.ConnectionCount > 0).FirstOrDefault();
        var powerlineOrder = GetUIdsOfPartsInPowerlineOrder(Root);
        var allPartUIds = Parts.Values.Select(a => a.UId).ToList();

        if (powerlineOrder.Count > 0 && anyRoute != null && allPartUIds.Count > 0)
        {
          // Powerline UIds that are not parts of this network are filtered out, keeping the list
          // within the part set.
          Result.UIdsOfPartsInPowerlineOrder = powerlineOrder.Where(a => allPartUIds.Contains(a)).ToList();
        }
      }
    }

    /// <summary>
    /// The concept of this sorting (operation):
    /// 1. Check whether part and connections in FLDiagram match the current zi order. Find out wrong zi orders in parts, powerline, long-wires ("ballon" lines), colonnated networks, cascaded networks, ... 
    /// 2. With help of a strategy find out which indices could be wrong. If the same index is present two times in a network we know which one is wrong. If a index is missing we maybe don't know which 
    ///    which other index is wrong and which is right. That's why we sort it new - depending on how the FLDProgram has any order.
    /// 3. When the order is found sort parts depending on their part index and sort connections depending on their part order.
    /// </summary>
    private void CheckAndFixZIMismatches()
    {
      // Both expected orders are computed once from the unchanged tree, and the same dictionaries
      // are used for checking, fixing and rechecking.
      var powerlineOrder = GetUIdsOfPartsInPowerlineOrder(Root);
      var expectedPowerlineOrder = GetPartUIdToExpectedZIIndex(powerlineOrder);

      var defaultOrder = GetUIdsOfPartsInZIOrder(Root);
      var expectedZIOrder = GetPartUIdToExpectedZIIndex(defaultOrder);

      /* Actually we have found a x amount of mismatches. We fill a list of mismatches with default values.
       * During connection sorting we are able to add *fixed* lists but bulk adding mismatch lists and remove single connections*/
      FindZIMismatchesAgainstExpectation(expectedZIOrder, expectedPowerlineOrder);
      FixZIOrder(expectedZIOrder, expectedPowerlineOrder);

      if (Result.PartMismatchesAgainstExpectedFixed.Any() || Result.WireMismatchesAgainstExpectedFixed.Any())
      {
        /* after fixing the wire for example things could have changed and so we recheck*/
        FindZIMismatchesAgainstExpectation(expectedZIOrder, expectedPowerlineOrder);
      }

      // Error can only become true here; an error found earlier in Check is never reset.
      Result.Error |= Result.PartMismatchesAgainstExpected.Any();
      Result.Error |= Result.WireMismatchesAgainstExpected.Any();
    }

    private void Repair()
    {
      // The wire.sortConnections() is not able to sort for example HI && LO wires but we know if "we" have a suspicious
      // network.
      this.CheckAndFixZIMismatches();

      AddSortedUIdListsToResult();
    }

    #endregion

  }

}
