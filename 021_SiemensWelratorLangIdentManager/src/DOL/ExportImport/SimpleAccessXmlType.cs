using System.Xml.Serialization;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for structure access,
  /// it's derived from SimaticStorageXmlType.
  /// </summary>
  internal class SimpleAccessXmlType : SimaticStorageXmlType
  {
    /// <summary>
    /// Operand range and modifier of a simple access.
    /// </summary>
    public OperandRange Range { get; set; }
    public SimpleAccessModifier SimpleAccessModifier { get; set; }
  }
}
