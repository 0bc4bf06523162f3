using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.ExportImport
{
  /// <summary>
  /// This class contains content specific xml elements for Expression Idents.
  /// </summary>
  internal class ExpressionXmlType
  {

    /// <summary>
    /// ConstantValue is null when the expression has no constant value.
    /// </summary>
    public int BRIVOBEX_UId{ get; set; }
    public int? ConstantValue { get; set;}

    public IImType ImType { get; set; }
  }
}
