using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface
{
    /// <summary>
    /// Creates an <see cref="IConvertiblePair"/>.
    /// The callback function was introduced in IL#1689302B009.
    /// There weren't any test failures there is no need for a fallback.
    /// </summary>
    internal delegate IConvertiblePair ConvertiblePairFactory(IIdentInfo identInfo, IIdentFactoryExtensions identFactoryExtensions);
}
