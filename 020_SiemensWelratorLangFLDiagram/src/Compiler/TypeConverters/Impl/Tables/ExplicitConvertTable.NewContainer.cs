namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables {
  using System.Collections.Generic;

  using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
  using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages;
  using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

  /// <summary>
  /// Pairs of types that can be explicit converted.
  /// </summary>
  internal static partial class ExplicitConvertTable {

    /// <summary>
    /// Immutable pairs of types allowed for explicit converting in XLS in ST. Late-bounded.
    /// </summary>
    private static readonly IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> s_ConvertersByTypes = CreateCastXlsExplicitConversionImplementationTable();

    /// <summary>
    /// Replaceable new container factory.
    /// </summary>
    /// <param name="identInfo">PLCompiler <see cref="IIdentInfo"/>.</param>
    /// <param name="identFactoryEx">PLCompiler <see cref="IIdentFactoryExtensions"/>.</param>
    /// <returns>An immutable instance of <see cref="ConvertiblePairDependency"/>.</returns>
    private static ConvertiblePairDependency NewContainer(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryEx) {
      // Every call builds a separate dependency object from the two arguments, so conversion
      // factories that receive it do not share state through the container. Swapping the container
      // type for all factories means changing only this method.
      return new ConvertiblePairDependency(identInfo, identFactoryEx);
    }
  }
}
