using System;
using System.Xml.Serialization;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for CallBlock (CodeBlockOperandImpl) idents
  /// </summary>
  internal class CBBlockXmlType : CodeBlockOperandXmlType
  {
    /// <summary>
    /// Interface change time of the called block.
    /// </summary>
    public DateTime InterfaceModifiedTS { get; set; }

  }
}
