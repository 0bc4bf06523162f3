/*
 * Writes one IdentContainer element holding the XML of selected idents, limited to requested
 * network locations. Each ref id is resolved through a supplied lookup. For every requested
 * network, the ident is written once for each requested UId that also appears among the ident's
 * own cross-reference locations. The XML for each location comes from a supplied write delegate,
 * called with no flags and no cross-reference collection.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.ExportImport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  internal class XmlContainerWriting
  {
    private readonly Func<int, IIdent> m_RefIdToIdent;
    private readonly Action<XmlWriter, IIdent, int, int, ImportExportFlags, ICollection<CrossRefLocation>> m_WriteXmlForIdent;

    internal XmlContainerWriting(Func<int, IIdent> refIdToIdent, Action<XmlWriter, IIdent, int, int, ImportExportFlags, ICollection<CrossRefLocation>> writeXmlForIdent)
    {
      m_RefIdToIdent = refIdToIdent;
      m_WriteXmlForIdent = writeXmlForIdent;
    }
    /// <summary>
    /// All three arguments are checked before the start element is written, so a null argument
    /// leaves the writer untouched. Output runs by ref id, then by location, then by UId, and
    /// locations is enumerated again for each resolved ident.
    /// </summary>
    internal void WriteIdentXmlForLocations(XmlWriter writer, IEnumerable<int> refIds, IEnumerable<NetLocations> locations)
    {
      if (writer == null)
      {
        throw new ArgumentNullException("writer");
      }
      if (refIds == null)
      {
        throw new ArgumentNullException("refIds");
      }
      if (locations == null)
      {
        throw new ArgumentNullException("locations");
      }

      writer.WriteStartElement("IdentContainer");
      foreach (int refId in refIds)
      {
        GetXmlForRefIdLocations(writer, refId, locations);
      }

      writer.WriteEndElement();

    }

    private void GetXmlForRefIdLocations(XmlWriter writer, int refId, IEnumerable<NetLocations> locations)
    {
      IIdent ident = m_RefIdToIdent(refId);
      if (ident == null)
      {
        return;  // no error return!
      }
      GetXmlForIdentLocations(writer, ident, locations);
    }

    private void GetXmlForIdentLocations(XmlWriter writer, IIdent ident, IEnumerable<NetLocations> locations)
    {
      foreach (var location in locations)
      {
        GetXmlForNet(writer, ident, location);
      }
    }

    private void GetXmlForNet(XmlWriter writer, IIdent ident, NetLocations netLocations)
    {
      // Example: with ident locations (3,10) and (3,12), NetId 3 and UIds 10, 11 and 12, entries
      // are written for UIds 10 and 12; a UId listed twice is written twice.
      IEnumerable<int> uIdsWithOperand = netLocations.UIds.Where(uid => ContainsNetIdUId(ident.Locations, netLocations.NetId, uid));
      foreach (var uId in uIdsWithOperand)
      {
        m_WriteXmlForIdent(writer, ident, netLocations.NetId, uId, ImportExportFlags.None, null);
      }
    }

    /// <summary>
    /// Linear scan that needs both NetId and UId to match in the same entry.
    /// </summary>
    private bool ContainsNetIdUId(IEnumerable<CrossRefLocation> xRefs, int netId, int uId)
    {
      foreach (var xRefEntry in xRefs)
      {
        if (xRefEntry.NetId == netId && xRefEntry.UId == uId)
        {
          return true;
        }
      }
      return false;
    }
  }
}
