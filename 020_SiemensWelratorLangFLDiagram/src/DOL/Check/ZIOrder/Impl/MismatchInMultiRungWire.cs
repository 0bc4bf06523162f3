using System;
using System.Collections.Generic;
using System.Linq;
using DOLPrivateFLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Impl
{
  /// <summary>
  /// Decides whether a ZI order mismatch on a powerline or a TAB wire that spans several rungs can
  /// be repaired, by checking that no rung's parts interleave with another rung's parts in ZI
  /// order.
  /// </summary>
  internal class MismatchInMultiRungWire
  {
    #region Private members

    private IDictionary<int, int> m_PartUIdToExpectedZIIndex;
    private bool m_IsMultiRungNetwork;

    #endregion

    #region constructor

    public MismatchInMultiRungWire(IDictionary<int, int> partUIdToZIIndex, bool isMultiRungNetwork)
    {
      if (partUIdToZIIndex == null)
      {
        throw new ArgumentNullException("partUIdToZIIndex");
      }
      m_PartUIdToExpectedZIIndex = partUIdToZIIndex;
      m_IsMultiRungNetwork = isMultiRungNetwork;
    }

    #endregion

    private bool IsMultiRungNetwork
    {
      get { return m_IsMultiRungNetwork; }
    }

    /// <summary>
    /// Builds one ConnectionInfo per part connection, in the order the wire returns them; the scans
    /// below rely on that order.
    /// </summary>
    private IList<ConnectionInfo> GetConnectionsWithRungInfo(RungInfoList rungInfoList,
      DOLPrivateFLDInterface.IFLDWire wire)
    {
      IDictionary<int, int> dictionary = rungInfoList.PartUIdToRungNumber;

      IList<ConnectionInfo> connectionInfos = new List<ConnectionInfo>();

      //iterate over all connections
      foreach (DOLPrivateFLDInterface.IFLDPartConnection con in wire.AccessHelper.GetPartConnections())
      {
        connectionInfos.Add(new ConnectionInfo(con, dictionary, m_PartUIdToExpectedZIIndex));
      }

      return connectionInfos;
    }

    /// <summary>
    /// Checks whether only ZI Order of powerlines is wrong and can't be fixed.
    /// A ZI Order mismatch in the powerline might not be fixed if e.g. the powerline crosses rungs in a critical way.
    /// </summary>
    /// <param name="rungInfoList">rung information of network</param>
    /// <param name="powerline">powerline of network</param>
    public bool MismatchIsInPowerlineAndCantBeFixed(RungInfoList rungInfoList,
      DOLPrivateFLDInterface.IFLDWire powerline)
    {
      if (rungInfoList == null)
      {
        throw new ArgumentNullException("rungInfoList");
      }
      if (powerline == null)
      {
        throw new ArgumentNullException("powerline");
      }
      if (!powerline.Powerline)
      {
        throw new ArgumentException("the handed over wire is not marked as powerline", "powerline");
      }

      bool cantBeFixed = false;

      // A wire that carries references, or that connects to something that is not a part, is
      // always reported as not fixable.
      if (powerline.AccessHelper.GetReferences().Any())
      {
        cantBeFixed = true;
      }
      else if (powerline.AccessHelper.GetPartConnections().Any(a => a.Part == null))
      {
        cantBeFixed = true;
      }
      else if (!IsMultiRungNetwork)
      {
        cantBeFixed = false;
      }
      else
      {
        /////MULTIRUNG, REF-Values etc. are already checked on one rung -> so this is sufficient

        //get a list of all connections of this powerline (should be checked!)
        IList<ConnectionInfo> connectionsInfos =
          GetConnectionsWithRungInfo(rungInfoList, powerline);

        // part 1 ===========================
        // The case is going from top to bottom, more precisely from network beginning to end.
        // if wire has only references and/or connections to non-parts it's fine
        // if wire has at least > 1 connections to FBDParts all is fine
        // and an other Wire must have references to this one wire
        // if only 1 fbd part => connection must be in same rung as exactly one reference
        // else this situation must be assured...
        IDictionary<int, int> rungNumberToMaxPartIndexSeen = new Dictionary<int, int>();
        // the list to test is already sorted
        foreach (ConnectionInfo connCurrent in connectionsInfos)
        {
          // Forward scan: fails as soon as another rung has already shown a larger ZI index than
          // the current connection. For example, rung 0 at index 5 followed by rung 1 at index 3
          // cannot be fixed.
          if (CheckAllPartIndexSeenSoFarFromDifferentRungAreSmaller(rungNumberToMaxPartIndexSeen, connCurrent))
          {
            cantBeFixed = true;
            break;
          }
          AddCurrentToRungNumberToMaxPartIndexSeen(rungNumberToMaxPartIndexSeen, connCurrent);
        }

        if (!cantBeFixed)
        {
          // part 2 ===========================
          // The case is going from bottom to top, more precisely from end of network to beginning.
          // if wire has only references and/or connections to non-parts it's fine
          // if wire has at least > 1 connections to FBDParts all is fine
          // and an other Wire must have references to this one wire
          // if only 1 fbd part => connection must be in same rung as exactly one reference
          // else this situation must be assured...
          rungNumberToMaxPartIndexSeen = new Dictionary<int, int>();
          // Backward scan: the mirror check, which fails when another rung, seen later in wire
          // order, has a smaller index than the current connection.
          foreach (ConnectionInfo connCurrent in connectionsInfos.Reverse())
          {
            if (CheckAllPartIndexSeenSoFarFromDifferentRungAreBigger(rungNumberToMaxPartIndexSeen, connCurrent))
            {
              cantBeFixed = true;
              break;
            }
            AddCurrentToRungNumberToMaxPartIndexSeen(rungNumberToMaxPartIndexSeen, connCurrent);
          }
        }
      }

      return cantBeFixed;
    }

    /// <summary>
    /// Same two-pass interleaving test as for powerlines, but rungs are built from the TAB and its
    /// operands, and the multi-rung shortcut is not applied.
    /// </summary>
    public bool MismatchIsInTABAndCantBeFixed(DOLPrivateFLDInterface.IFLDWire tab, DOLPrivateFLDInterface.IFLDNode root)
    {
      if (tab == null)
      {
        throw new ArgumentNullException("tab");
      }
      if (root == null)
      {
        throw new ArgumentNullException("root");
      }
      bool cantBeFixed = false;

      // References, or connections to something that is not a part, make the TAB not fixable, and
      // then no rung information is built.
      if (tab.AccessHelper.GetReferences().Any())
      {
        cantBeFixed = true;
      }
      else if (tab.AccessHelper.GetPartConnections().Any(a => a.Part == null))
      {
        cantBeFixed = true;
      }

      if (!cantBeFixed)
      {
        RungInfoList rungInfoList = RungInfoList.GetRungInfoListForTAB(root, tab);
        //get a list of all connections of this tab (should be checked!)
        IList<ConnectionInfo> connectionsInfos = GetConnectionsWithRungInfo(rungInfoList, tab);

        // part 1 ===========================
        // The case is going from top to bottom, more precisely from network beginning to end.
        // if Tab has only references and/or connections to non-parts it's fine
        // if Tab has at least > 1 connections to FBDParts all is fine
        // and an other Tab must have references to this one wire
        // if only 1 fbd part => connection must be in same rung as exactly one reference
        // else this situation must be assured...
        IDictionary<int, int> rungNumberToMaxPartIndexSeen = new Dictionary<int, int>();
        // the list to test is already sorted
        foreach (ConnectionInfo connCurrent in connectionsInfos)
        {
          if (CheckAllPartIndexSeenSoFarFromDifferentRungAreSmaller(rungNumberToMaxPartIndexSeen, connCurrent))
          {
            cantBeFixed = true;
            break;
          }
          AddCurrentToRungNumberToMaxPartIndexSeen(rungNumberToMaxPartIndexSeen, connCurrent);
        }

        if (!cantBeFixed)
        {
          // part 2 ===========================
          // The case is going from bottom to top, more precisely from end of network to beginning.
          // if Tab has only references and/or connections to non-parts it's fine
          // if Tab has at least > 1 connections to FBDParts all is fine
          // and an other Tab must have references to this one wire
          // if only 1 fbd part => connection must be in same rung as exactly one reference
          // else this situation must be assured...
          rungNumberToMaxPartIndexSeen = new Dictionary<int, int>();
          foreach (ConnectionInfo connCurrent in connectionsInfos.Reverse())
          {
            if (CheckAllPartIndexSeenSoFarFromDifferentRungAreBigger(rungNumberToMaxPartIndexSeen, connCurrent))
            {
              cantBeFixed = true;
              break;
            }
            AddCurrentToRungNumberToMaxPartIndexSeen(rungNumberToMaxPartIndexSeen, connCurrent);
          }
        }
      }

      return cantBeFixed;
    }

    /// <summary>
    /// Keeps, per rung, the largest ZI index seen so far in the current scan direction.
    /// </summary>
    private static
      void AddCurrentToRungNumberToMaxPartIndexSeen(IDictionary<int, int> rungNumbersToMaxPartIndexSeen,
        ConnectionInfo conInfo)
    {
      int index = conInfo.ZIIndexOfPart;
      int rung = conInfo.RungNumber;

      if (rungNumbersToMaxPartIndexSeen.ContainsKey(rung))
      {
        if (rungNumbersToMaxPartIndexSeen[rung] < index)
        {
          rungNumbersToMaxPartIndexSeen[rung] = index;
        }
      }
      else
      {
        rungNumbersToMaxPartIndexSeen.Add(rung, index);
      }
    }

    /// <summary>
    /// True if any rung other than the connection's own has a recorded maximum above the
    /// connection's index. The name says "smaller", but the result is true when a larger index was
    /// seen. The connection's own rung is ignored, so order inside one rung never fails the check.
    /// </summary>
    private static
      bool
      CheckAllPartIndexSeenSoFarFromDifferentRungAreSmaller(IDictionary<int, int> rungNumbersToMaxPartIndexSeen,
        ConnectionInfo conInfo)
    {
      bool smallerIndexSeenSoFar = false;

      int index = conInfo.ZIIndexOfPart;
      int rung = conInfo.RungNumber;

      foreach (var pairs in rungNumbersToMaxPartIndexSeen)
      {
        if (pairs.Key != rung)
        {
          if (pairs.Value > index)
          {
            smallerIndexSeenSoFar = true;
            break;
          }
        }
      }

      return smallerIndexSeenSoFar;
    }

    /// <summary>
    /// True if any other rung has a recorded value below the connection's index; used for the
    /// reverse scan.
    /// </summary>
    private static
      bool
      CheckAllPartIndexSeenSoFarFromDifferentRungAreBigger(IDictionary<int, int> rungNumbersToMaxPartIndexSeen,
        ConnectionInfo conInfo)
    {
      bool biggerIndexSeenSoFar = false;

      int index = conInfo.ZIIndexOfPart;
      int rung = conInfo.RungNumber;

      foreach (var pairs in rungNumbersToMaxPartIndexSeen)
      {
        if (pairs.Key != rung)
        {
          if (pairs.Value < index)
          {
            biggerIndexSeenSoFar = true;
            break;
          }
        }
      }

      return biggerIndexSeenSoFar;
    }
  }
}
