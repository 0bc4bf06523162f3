using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency
{
    /// <summary>
    /// helper interface to resolve circular dependencies in assemblies IL#1695760C
    /// </summary>
    internal interface IConvertiblePairDependency
    {
        /// <summary>
        /// access to the IIdentInfo
        /// </summary>
        IIdentInfo IdentInfo { get; }
        /// <summary>
        /// the identfactoryextensions
        /// </summary>
        IIdentFactoryExtensions IdentFactoryExtensions { get; }
    }
}
