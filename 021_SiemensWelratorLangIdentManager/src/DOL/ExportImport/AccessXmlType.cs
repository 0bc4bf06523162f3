using System.Xml.Serialization;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains generic identifiers for all types of ident: 
  /// - absolute address
  /// - simple access
  /// - structured tag 
  /// - multiple instance access
  /// - indirect db access
  /// - interface access
  /// - global access
  /// - operator access (on timer, counter and blocks)
  /// It uses Item as the ident specific class instance and ItemBL to tell
  /// which kind of ident the item describes.
  /// </summary>
  internal class AccessXmlType
  {
    public object Item { get; set; }
    public IdentXmlTypes ItemBL { get; set; }
  }
}
