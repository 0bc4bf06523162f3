using System;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for FC, FB, OB, and BlockCall idents..
  /// </summary>
  internal class CodeBlockOperandXmlType : TypeOperandXmlType
  {
    /// <summary>
    /// Time the block's parameters last changed.
    /// </summary>
    public DateTime ParameterModifiedTS { get; set; }
  }
}
