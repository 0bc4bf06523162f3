/*
 * Collects the outcome of a ZI order check. It holds an error flag, two settable UId lists (ZI
 * order and powerline order) and six lists of parts and wires grouped by kind of mismatch.
 * Separate lists hold mismatches that have been fixed. Each list stays null until its first add
 * creates it, and every getter returns an empty array while its list is null, so readers never
 * receive null. ZIOrderContentHasBeenFixed reports whether either fixed list holds an entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DOLPrivateFLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using ZIInterfaceDll = Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Impl
{
  internal class ZICheckResult : ZIInterfaceDll.IZICheckResult
  {
    #region private members

    /// <summary>
    /// Defaults to false and changes only through the Error setter; nothing in this class derives
    /// it from the lists.
    /// </summary>
    private bool m_Error;

    // parts and wires which are in different rungs
    private IList<DOLPrivateFLDInterface.IFLDPart> m_PartInDifferentRung;

    // wires which have connections to parts which are not in the expected order
    private IList<DOLPrivateFLDInterface.IFLDWire> m_WireMismatchesAgainstCurrent;

    // parts which are not in the expected order
    private IList<DOLPrivateFLDInterface.IFLDPart> m_PartMismatchesAgainstExpected;
    // wires which are not in the expected order (connections or references)
    private IList<DOLPrivateFLDInterface.IFLDWire> m_WireMismatchesAgainstExpected;

    // parts which are not in the expected order but have been fixed
    private IList<DOLPrivateFLDInterface.IFLDPart> m_PartMismatchesAgainstExpectedFixed;
    // wires which are not in the expected order (connections or references) but have been fixed
    private IList<DOLPrivateFLDInterface.IFLDWire> m_WireMismatchesAgainstExpectedFixed;

    #endregion

    public IEnumerable<DOLPrivateFLDInterface.IFLDWire> WireMismatchesAgainstCurrent
    {
      // While the field is null each call returns a new empty array; once the list exists the
      // stored list itself is returned, not a copy.
      get { return m_WireMismatchesAgainstCurrent ?? new DOLPrivateFLDInterface.IFLDWire[0]; }
    }

    public IEnumerable<DOLPrivateFLDInterface.IFLDPart> PartInDifferentRung
    {
      get { return m_PartInDifferentRung ?? new DOLPrivateFLDInterface.IFLDPart[0]; }
    }

    public IEnumerable<DOLPrivateFLDInterface.IFLDPart> PartMismatchesAgainstExpected
    {
      get { return m_PartMismatchesAgainstExpected ?? new DOLPrivateFLDInterface.IFLDPart[0]; }
    }

    public IEnumerable<DOLPrivateFLDInterface.IFLDWire> WireMismatchesAgainstExpected
    {
      get { return m_WireMismatchesAgainstExpected ?? new DOLPrivateFLDInterface.IFLDWire[0]; }
    }

    public IEnumerable<DOLPrivateFLDInterface.IFLDPart> PartMismatchesAgainstExpectedFixed
    {
      get { return m_PartMismatchesAgainstExpectedFixed ?? new DOLPrivateFLDInterface.IFLDPart[0]; }
    }

    public IEnumerable<DOLPrivateFLDInterface.IFLDWire> WireMismatchesAgainstExpectedFixed
    {
      get { return m_WireMismatchesAgainstExpectedFixed ?? new DOLPrivateFLDInterface.IFLDWire[0]; }
    }

    /// <summary>
    /// has an error occured
    /// </summary>
    public bool Error
    {
      get { return m_Error; }
      set { m_Error = value; } 
    }

    #region Methods

    /// <summary>
    /// Both UId lists are plain settable properties that stay null until a caller assigns them.
    /// </summary>
    public IList<int> UIdsOfPartsInZIOrder { get; set; }

    public IList<int> UIdsOfPartsInPowerlineOrder { get; set; }

    public void AddPartInDifferentRung(DOLPrivateFLDInterface.IFLDPart part)
    {
      if (part == null)
      {
        throw new ArgumentNullException("part");
      }

      // The list is created lazily, so a result with no entries of this kind keeps the field null.
      if (m_PartInDifferentRung == null)
      {
        m_PartInDifferentRung = new List<DOLPrivateFLDInterface.IFLDPart>(1);
      }
      // There is no duplicate check, so adding the same part twice stores it twice.
      m_PartInDifferentRung.Add(part);
    }

    public void AddWireMismatchesAgainstCurrent(DOLPrivateFLDInterface.IFLDWire wire)
    {
      if (wire == null)
      {
        throw new ArgumentNullException("wire");
      }

      if (m_WireMismatchesAgainstCurrent == null)
      {
        m_WireMismatchesAgainstCurrent = new List<DOLPrivateFLDInterface.IFLDWire>(1);
      }
      m_WireMismatchesAgainstCurrent.Add(wire);
    }

    public void AddWireMismatchesAgainstCurrent(IEnumerable<DOLPrivateFLDInterface.IFLDWire> wires)
    {
      // A null sequence is ignored rather than rejected, unlike the single-item overload, and
      // elements are not checked for null.
      if (wires != null)
      {
        if (m_WireMismatchesAgainstCurrent == null)
        {
          m_WireMismatchesAgainstCurrent = new List<DOLPrivateFLDInterface.IFLDWire>(1);
        }

        foreach (DOLPrivateFLDInterface.IFLDWire wire in wires)
        {
          // Contains uses default equality, so each wire is stored at most once across batches;
          // the check is linear, so adding n wires to m entries costs about n·m comparisons.
          if (!m_WireMismatchesAgainstCurrent.Contains(wire))
          {
            m_WireMismatchesAgainstCurrent.Add(wire);
          }
        }
      }
    }

    public void AddPartMismatchesAgainstExpected(DOLPrivateFLDInterface.IFLDPart part)
    {
      if (part == null)
      {
        throw new ArgumentNullException("part");
      }

      if (m_PartMismatchesAgainstExpected == null)
      {
        m_PartMismatchesAgainstExpected = new List<DOLPrivateFLDInterface.IFLDPart>(1);
      }
      m_PartMismatchesAgainstExpected.Add(part);
    }

    public void AddPartMismatchesAgainstExpected(IEnumerable<DOLPrivateFLDInterface.IFLDPart> parts)
    {
      if (parts != null)
      {
        if (m_PartMismatchesAgainstExpected == null)
        {
          m_PartMismatchesAgainstExpected = new List<DOLPrivateFLDInterface.IFLDPart>(1);
        }

        foreach (DOLPrivateFLDInterface.IFLDPart part in parts)
        {
          // Unlike the batch add for wires against current, this one keeps duplicates.
          m_PartMismatchesAgainstExpected.Add(part);
        }
      }
    }

    public void ClearPartMismatchesAgainstExpected()
    {
      // Setting the field to null makes the getter return an empty array again, and the next add
      // creates a fresh list.
      m_PartMismatchesAgainstExpected = null;
    }
    
    public void AddWireMismatchesAgainstExpected(DOLPrivateFLDInterface.IFLDWire wire)
    {
      if (wire == null)
      {
        throw new ArgumentNullException("wire");
      }

      if (m_WireMismatchesAgainstExpected == null)
      {
        m_WireMismatchesAgainstExpected = new List<DOLPrivateFLDInterface.IFLDWire>(1);
      }
      // Duplicates are kept, which matters for removal below.
      m_WireMismatchesAgainstExpected.Add(wire);
    }

    public void AddWireMismatchesAgainstExpected(IEnumerable<DOLPrivateFLDInterface.IFLDWire> wires)
    {
      if (wires != null)
      {
        if (m_WireMismatchesAgainstExpected == null)
        {
          m_WireMismatchesAgainstExpected = new List<DOLPrivateFLDInterface.IFLDWire>(1);
        }

        foreach (DOLPrivateFLDInterface.IFLDWire wire in wires)
        {
          m_WireMismatchesAgainstExpected.Add(wire);
        }
      }
    }

    public void RemoveWireMismatchesAgainstExpected(DOLPrivateFLDInterface.IFLDWire wire)
    {
      if (wire == null)
      {
        throw new ArgumentNullException("wire");
      }

      // If no list exists yet, an empty one is created first, so the field is non-null after this
      // call even when nothing is removed.
      if (m_WireMismatchesAgainstExpected == null)
      {
        m_WireMismatchesAgainstExpected = new List<DOLPrivateFLDInterface.IFLDWire>(1);
      }

      if (m_WireMismatchesAgainstExpected.Contains(wire))
      {
        // List.Remove drops only the first occurrence, so a wire that was added twice stays in the
        // list once.
        m_WireMismatchesAgainstExpected.Remove(wire);
      }
    }

    public void AddPartMismatchesAgainstExpectedFixed(DOLPrivateFLDInterface.IFLDPart part)
    {
      if (part == null)
      {
        throw new ArgumentNullException("part");
      }

      if (m_PartMismatchesAgainstExpectedFixed == null)
      {
        m_PartMismatchesAgainstExpectedFixed = new List<DOLPrivateFLDInterface.IFLDPart>(1);
      }
      // Duplicates are kept in the fixed lists as well.
      m_PartMismatchesAgainstExpectedFixed.Add(part);
    }

    public void AddPartMismatchesAgainstExpectedFixed(IEnumerable<DOLPrivateFLDInterface.IFLDPart> parts)
    {
      if (parts != null)
      {
        if (m_PartMismatchesAgainstExpectedFixed == null)
        {
          m_PartMismatchesAgainstExpectedFixed = new List<DOLPrivateFLDInterface.IFLDPart>(1);
        }

        foreach (DOLPrivateFLDInterface.IFLDPart part in parts)
        {
          m_PartMismatchesAgainstExpectedFixed.Add(part);
        }
      }
    }

    public void AddWireMismatchesAgainstExpectedFixed(DOLPrivateFLDInterface.IFLDWire wire)
    {
      if (wire == null)
      {
        throw new ArgumentNullException("wire");
      }

      if (m_WireMismatchesAgainstExpectedFixed == null)
      {
        m_WireMismatchesAgainstExpectedFixed = new List<DOLPrivateFLDInterface.IFLDWire>(1);
      }
      // This has no batch overload, unlike the fixed-parts list.
      m_WireMismatchesAgainstExpectedFixed.Add(wire);
    }

    /// <summary>
    /// Hat der ZIOrderAlgorithmus einen der CheckResults incl. Wires, Parts zurückgegeben (Partsliste an die DB können vorher schon gefixt worden sein).
    /// </summary>
    public bool ZIOrderContentHasBeenFixed()
    {
      // The result is true when at least one fixed part or fixed wire has been recorded. The
      // unfixed lists and Error do not affect it.
      bool checkResultFound = false;

      if (PartMismatchesAgainstExpectedFixed?.Any() == true)
      {
        checkResultFound = true;
      }
      else if (WireMismatchesAgainstExpectedFixed?.Any() == true)
      {
        // This branch is reached only when no fixed part was recorded; with one fixed part the
        // wire list is never queried.
        checkResultFound = true;
      }

      return checkResultFound;
    }

    #endregion
  }
}
