/*
 * Represents a conversion pair from a source TypeClass to a destination TypeClass whose conversion
 * may fail; it passes everything to ConvertTPair and overrides only CanFail.
 */
namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
  using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

  internal class ConvertTCanFailPair : ConvertTPair
  {
    public ConvertTCanFailPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType)
      : base(dependency, srcType, destType)
    {
    }

    public override bool CanFail()
    {
      // Constant result, independent of the source and destination types passed to the
      // constructor.
      return true;
    }
  }
}
