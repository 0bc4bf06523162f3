using System;
using System.Xml.Serialization;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for DB Block (read only Block) idents.
  /// </summary>
  internal class DBBlockXmlType : TypeOperandXmlType
  {
    /// <summary>
    /// Time the DB interface last changed.
    /// </summary>
    public DateTime InterfaceModifiedTS { get; set; }
  }
}
