using System;

using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for Direct Type (LOC) idents.
  /// </summary>
  internal class DirectTypeXmlType
  {
    /// <summary>
    /// RID and type of the direct type.
    /// </summary>
    public uint TypeRId { get; set; }
    public IImType ImType { get; set; }
  }
}
