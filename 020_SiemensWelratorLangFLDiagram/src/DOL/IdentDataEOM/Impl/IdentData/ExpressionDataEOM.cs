using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
  /// <summary>
  /// Holds an optional constant value and an optional BRIVOBEX uid for an expression.
  /// </summary>
  internal class ExpressionDataEOM : IExpressionDataEOM
  {
    public ExpressionDataEOM()
    {
    }

    public int? ConstantValue { get; set; }

    public int? BRIVOBEX_UID { get; set; }
  }
}
