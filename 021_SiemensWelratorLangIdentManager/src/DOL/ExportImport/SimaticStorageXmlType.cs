using System.Collections.Generic;
using System.Xml.Serialization;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.ExportImport.XmlConvert;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class of xml element , it's the base class for packing ident
  /// specific xml elements for simple access, structured tag, multi instance,
  /// indirect db access, interface access and absolute address idents.
  /// </summary>
  internal class SimaticStorageXmlType
  {
    /// <summary>
    /// Common storage data: absolute offset, access path, access modifier and type.
    /// </summary>
    public uint AbsOffset { get; set; }
    public List<AccessObjectXmlType> AccessObjects { get; set; }
    public AccessModifier AccessModifier { get; set; }
    public IImType ImType { get; set; }
  }
}
