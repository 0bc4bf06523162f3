/*
 * Holds a block interface for XML transfer: the block's ident, its parameter list, block class,
 * creation id, and the timestamps of its last parameter and structure changes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  internal class BlockInterfaceInfoXmlType
  {
    public List<ParameterXmlType> Parameter { get; set; }
    public IdentXmlType Ident { get; set; }
    public DateTime ParameterModifiedTS { get; set; }
    public DateTime StructureModifiedTS { get; set; }
    public BlockClass BlockType { get; set; }
    public long CreationId { get; set; }
  }
}
