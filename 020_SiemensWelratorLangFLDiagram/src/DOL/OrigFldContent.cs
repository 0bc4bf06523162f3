/*
 * Keeps, for one diagram node, a map from content-part category to the UId of the element that
 * fills it, with at most one UId per category. Add sorts each element into a category and
 * overwrites any earlier entry for that category. Parts let their gate pick the category,
 * references always become Reference, and wires are classified by what they connect to first. Get
 * returns -1 for a missing category, and CopyTo and MoveTo transfer the entries into another
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL
{
  internal class OrigFldContent
  {
    /// <summary>
    /// Category to element UId; because Add(key, UId) replaces existing entries, a category never
    /// holds two UIds.
    /// </summary>
    private IDictionary<OrigFldContentPartsType, int> m_origNetContent = new Dictionary<OrigFldContentPartsType, int>();
    private IFLDNode m_Node;

    /// <summary>
    /// Outside code can only use the public constructor, which requires a non-null node.
    /// </summary>
    private OrigFldContent() { }

    public OrigFldContent(IFLDNode node)
    {
      if (node == null)
      {
        throw new System.ArgumentNullException("node");
      }

      m_Node = node;
    }

    /// <summary>
    /// Returns the live dictionary rather than a copy, so a caller's changes alter this instance.
    /// </summary>
    public IDictionary<OrigFldContentPartsType, int> OrigFldUIds
    {
      get { return m_origNetContent; }
    }

    public bool Clear()
    {
      m_origNetContent.Clear();
      return true;
    }

    /// <summary>
    /// Dispatches on runtime type, checking part first, then reference, then wire. A null provider
    /// returns false, and a provider of any other kind returns true without adding anything.
    /// </summary>
    public bool Add(INetDebugInformationProvider ndip)
    {
      if (ndip == null)
      {
        return false;
      }

      if (ndip is IFLDPart)
      {
        return Add(ndip as IFLDPart);
      }
      if (ndip is IFLDReference)
      {
        return Add(ndip as IFLDReference);
      }
      if (ndip is IFLDWire)
      {
        return Add(ndip as IFLDWire);
      }
      return true;
    }

    /// <summary>
    /// Removing first is needed because Dictionary.Add throws on a duplicate key; with it, the
    /// newest UId for a category wins.
    /// </summary>
    public bool Add(OrigFldContentPartsType key, int UId)
    {
      if (m_origNetContent.ContainsKey(key))
      {
        m_origNetContent.Remove(key);
      }
      m_origNetContent.Add(key, UId);
      return true;
    }
    public bool Add(IFLDPart p)
    {
      if (p == null)
      {
        return false;
      }

      // The part's gate decides the category; None means the part is not tracked, and false is
      // returned.
      var t = p.Gate.GetOrigFldPartsType(p);
      if (t != OrigFldContentPartsType.None)
      {
        Add(t, p.UId);
        return true;
      }
      return false;
    }

    /// <summary>
    /// A wire with no connections returns false. A reference on connection 0, or on connection 1 of
    /// a two-connection wire, makes it Wire_outOfTheReference. Otherwise the gate of connection 0's
    /// part classifies the wire.
    /// </summary>
    public bool Add(IFLDWire wire)
    {
      var t = OrigFldContentPartsType.None;
      if (wire.AccessHelper.ConnectionCount < 1)
      {
        return false;
      }

      if (wire.Connections[0] is IFLDReference)
      {
        t = OrigFldContentPartsType.Wire_outOfTheReference;
      }
      else if (wire.AccessHelper.ConnectionCount == 2 && wire.Connections[1] is IFLDReference)
      {
        // A reference at index 1 counts only when the wire has exactly two connections; with
        // three, it is not considered here.
        t = OrigFldContentPartsType.Wire_outOfTheReference;
      }
      else if (((IFLDPartConnection)wire.Connections[0]).Part != null)
      {
        t = ((IFLDPartConnection)wire.Connections[0]).Part.Gate.GetOrigFldPartsType(wire);
      }
      if (t != OrigFldContentPartsType.None)
      {
        Add(t, wire.UId);
        return true;
      }
      return false;
    }

    public bool Add(IFLDReference r)
    {
      var rr = r as IFLDReference;
      if (rr == null)
      {
        return false;
      }

      // Every non-null reference maps to Reference, so a later reference replaces an earlier one.
      var t = OrigFldContentPartsType.Reference;
      if (t != OrigFldContentPartsType.None)
      {
        Add(t, rr.UId);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Lists keys only, not UIds, for example "Count: 2, Keys = {A, B}, {type name}".
    /// </summary>
    public override string ToString()
    {
      var result = new StringBuilder("");

      result.Append("Count: " + (m_origNetContent == null ? "" : m_origNetContent.Count.ToString()));
      if (m_origNetContent != null)
      {
        var sb = new StringBuilder("{");
        var count = 0;
        foreach (var item in m_origNetContent)
        {
          if (count != 0)
          {
            sb.Append(", ");
          }
          sb.Append(item.Key.ToString());
          count++;
        }
        sb.Append("}");
        result.Append(", ");
        result.Append("Keys = " + sb.ToString());
      }
      result.Append(", ");
      result.Append("{" + this.GetType().ToString() + "}");

      return result.ToString();
    }

    /// <summary>
    /// Copies the entries first and then empties this instance.
    /// </summary>
    public void MoveTo(OrigFldContent ofc)
    {
      CopyTo(ofc);
      m_origNetContent.Clear();
    }
    public void CopyTo(OrigFldContent ofc)
    {
      // Unlike Add(key, UId), Dictionary.Add here throws when the target already holds the
      // category; target entries for other categories are kept.
      foreach (var item in m_origNetContent)
      {
        ofc.m_origNetContent.Add(item.Key, item.Value);
      }
    }
    public int Get(OrigFldContentPartsType key)
    {
      if (m_origNetContent.ContainsKey(key))
      {
        return m_origNetContent[key];
      }
      // -1 marks an absent category.
      return -1;
    }
    public bool Delete(OrigFldContentPartsType type)
    {
      if (m_origNetContent.ContainsKey(type))
      {
        m_origNetContent.Remove(type);
        return true;
      }
      return false;
    }

    public bool Delete(int uid)
    {
      // Only the first entry holding the UId is removed; returning right away avoids continuing to
      // enumerate a dictionary that has just been modified.
      foreach (var item in m_origNetContent)
      {
        if (item.Value == uid)
        {
          m_origNetContent.Remove(item.Key);
          return true;
        }
      }
      return false;
    }

  }
}
