using System;
using System.Xml.Serialization;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for Datatype Idents. 
  /// </summary>
  internal class DataTypeBlockXmlType : TypeOperandXmlType
  {
    /// <summary>
    /// TypeRId holds the RID of the data type.
    /// </summary>
    public DateTime InterfaceModifiedTS { get; set; }
    public int TypeRId { get; set; }
  }
}
