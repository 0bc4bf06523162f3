using Siemens.Automation.Basics.OSSupport;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.Platform;
using Siemens.Welrator.PlcLanguages.PLRegEx;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables
{
    internal static partial class ImplicitConvertTable
    {
        /// <summary>
        /// Creates a fresh, empty pair container from the given ident services.
        /// </summary>
        private static ConvertiblePairDependency NewContainer( IIdentInfo identInfo,
		IIdentFactoryExtensions identFactoryEx)
        {
            return new ConvertiblePairDependency( identInfo, identFactoryEx);
        }
        /// <summary>
        /// Shared lock for the whole static class; every partial file that fills or reads the table
        /// must lock this same object so concurrent callers never see a half-built container.
        /// </summary>
        private static object m_Lock = new object();
    }
}
