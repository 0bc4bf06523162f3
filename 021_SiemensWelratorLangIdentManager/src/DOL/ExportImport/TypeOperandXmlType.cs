using System;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for DB idents and other Block types (FC, FB, OB).
  /// </summary>
  internal class TypeOperandXmlType
  {
    /// <summary>
    /// Identifies a block or type by number, class, ids and RID; HasNamespace marks whether the
    /// name carries a namespace.
    /// </summary>
    public int BlockNumber { get; set; }
    public BlockClass BlockType { get; set; }
    public IImType ImType { get; set; }
    public DateTime StructureModifiedTS { get; set; }
    public Guid TrackingGuid { get; set; }
    public Guid TypeObjectId { get; set; }
    public Guid VersionId { get; set; }
    public TypeClass Type { get; set; }
    public string TypeName { get; set; }
    public uint RId { get; set; }
    public bool HasNamespace { get; set; }
  }
}
