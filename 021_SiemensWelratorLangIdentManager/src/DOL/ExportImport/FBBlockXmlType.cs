using System;
using System.Xml.Serialization;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for FBBLockImpl idents.
  /// </summary>

  internal class FBBlockXmlType : CodeBlockOperandXmlType
  {
    /// <summary>
    /// Time the FB interface last changed.
    /// </summary>
    public DateTime InterfaceModifiedTS { get; set; }
  }
}
