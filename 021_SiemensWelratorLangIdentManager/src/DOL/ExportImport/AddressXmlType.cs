using System.Xml.Serialization;
using Siemens.Welrator.Lang.Toolbox.Tia.Common.Utility;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for absolute address idents
  /// </summary>
  internal class AddressXmlType
  {
    /// <summary>
    /// Wraps the ident that forms the absolute address.
    /// </summary>
    public IdentXmlType Ident { get; set; }
  }
}
