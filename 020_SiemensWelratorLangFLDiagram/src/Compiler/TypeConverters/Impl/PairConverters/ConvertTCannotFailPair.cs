/*
 * Represents a conversion pair from a source TypeClass to a destination TypeClass whose conversion
 * never fails; it differs from ConvertTCanFailPair only in CanFail.
 */
namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
  using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

  internal class ConvertTCannotFailPair : ConvertTPair
  {
    public ConvertTCannotFailPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType)
      : base(dependency, srcType, destType)
    {
    }

    public override bool CanFail()
    {
      // Constant result, independent of the dependency and types passed to the constructor.
      return false;
    }
  }
}
